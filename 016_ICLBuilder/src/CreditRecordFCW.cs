/*
 * Builds a type-61 credit record with a record-length prefix and its own eleven fields, totalling
 * 80 characters (2+12+17+6+9+15+15+1+1+1+1). Properties address fields by index and go through
 * GetValue and SetValue, which use reflection to find a public getValue or setValue method on each
 * field's runtime type and invoke it. One pair of helpers thus serves the NField, NBSField,
 * ANSField and NBField entries without casts, at the cost of a method lookup on every access.
 */
using System.Linq;

namespace ICLBuilder
{
    using System;
    using System.Reflection;

    public class CreditRecordFCW : CreditRecord
    {
        public CreditRecordFCW()
            : base()
        {
            this.writeRecordLength = true;

            this.recordType = "61";
            // fields is cleared after base() so the base layout is replaced, not extended.
            fields.Clear();

            fields.Add(new NField(2, Usage.Mandatory)); // '61'
            fields.Add(new NField(12, Usage.Mandatory)); // Amount of Credit
            fields.Add(new NBSField(17, Usage.Mandatory)); // Credit Account Number
            fields.Add(new NBSField(6, Usage.Conditional)); // Process Control
            fields.Add(new ANSField(9, Usage.Mandatory)); // Routing Number
            fields.Add(new NBField(15, Usage.Conditional)); // Serial Number
            fields.Add(new NBField(15, Usage.Conditional)); // Item Sequence Number
            fields.Add(new ANSField(1, Usage.Conditional)); // Epc
            fields.Add(new ANSField(1, Usage.Conditional)); // Account Type
            fields.Add(new NField(1, Usage.Conditional)); // Source of Work
            // The one-character blank filler at index 10 has no property.
            fields.Add(new BField(1)); // Blanks

            ((NField)this.fields[0]).setValue(this.recordType);
        }

        public override string AmountOfCredit
        {
            get
            {
                return GetValue(fields[1]);
            }
            set
            {
                SetValue(fields[1], value);
            }
        }

        public string CreditAccountNumber
        {
            get
            {
                return GetValue(fields[2]);
            }
            set
            {
                SetValue(fields[2], value);
            }
        }

        public string ProcessControl
        {
            get
            {
                return GetValue(fields[3]);
            }
            set
            {
                SetValue(fields[3], value);
            }
        }

        public override string RoutingNumber
        {
            get
            {
                return GetValue(fields[4]);
            }
            set
            {
                SetValue(fields[4], value);
            }
        }

        public string SerialNumber
        {
            get
            {
                return GetValue(fields[5]);
            }
            set
            {
                SetValue(fields[5], value);
            }
        }

        public string ItemSequenceNumber
        {
            get
            {
                return GetValue(fields[6]);
            }
            set
            {
                SetValue(fields[6], value);
            }
        }
        
        public string Epc
        {
            get
            {
                return GetValue(fields[7]);
            }
            set
            {
                SetValue(fields[7], value);
            }
        }

        public string AccountType
        {
            get
            {
                return GetValue(fields[8]);
            }
            set
            {
                SetValue(fields[8], value);
            }
        }

        public string SourceOfWork
        {
            get
            {
                return GetValue(fields[9]);
            }
            set
            {
                SetValue(fields[9], value);
            }
        }

        /// <summary>
        /// Returns what the field's getValue returns, cast to string; the cast throws
        /// InvalidCastException if that method returns another type.
        /// </summary>
        private string GetValue(Field field)
        {
            var method = GetMethod(field, "getValue");
            return (string)method.Invoke(field, null);
        }


        private void SetValue(Field field, string value)
        {
            var method = GetMethod(field, "setValue");
            // Invoke expects the argument in an object array, and any exception thrown by setValue
            // arrives wrapped in a TargetInvocationException.
            method.Invoke(field, new object[] {value});
        }


        /// <summary>
        /// GetMethods lists public methods, inherited ones included, and FirstOrDefault takes the
        /// first with the given name, so with overloads the returned order decides which one runs.
        /// If no method matches, the result is null and Invoke in the helpers throws
        /// NullReferenceException.
        /// </summary>
        private MethodInfo GetMethod(Field field, string name)
        {
            return field.GetType().GetMethods().FirstOrDefault(info => info.Name == name);
        }
    }
}
