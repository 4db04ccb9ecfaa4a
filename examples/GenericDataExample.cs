using System;
using System.IO;
using System.Linq;
using DBMDataModels;
using GenericData;
using GenericData.DataTypes;
using VELLENOCommon;

namespace Examples
{
    /// <summary>
    /// genericdata ITEMS.txt OUT.xml: builds the "other items" categories from ITEMS.txt (category;type;amounts;active),
    /// prints each row's total and validation errors and the collection total, then saves a TotalsModel holding
    /// them to OUT.xml, loads it back and prints the totals again.
    /// </summary>
    static class GenericDataExample
    {
        public static int Run(string[] args)
        {
            GenericDataCollection items = new GenericDataCollection();
            foreach (string line in File.ReadAllLines(args[0]).Where(l => !l.StartsWith("#") && l.Trim().Length > 0))
            {
                string[] fields = line.Split(';');
                GenericDataElement element = new GenericDataElement { Category = fields[0], TypeOfData = (DataType)Enum.Parse(typeof(DataType), fields[1]) };
                items.Add(element);
                string[] amounts = fields[2].Split(',');
                if (element.Data is SingleAmountData)
                    ((SingleAmountData)element.Data).SingleAmount = decimal.Parse(amounts[0]);
                if (element.Data is ListAmountData)
                    foreach (string amount in amounts)
                        ((ListAmountData)element.Data).AmountList.Add(new ListDataElement { Amount = decimal.Parse(amount) });
                if (element.Data is DenomAmountData)
                    foreach (string row in amounts)
                        ((DenomAmountData)element.Data).DenomList.Add(new DenomDataElement { PieceValue = decimal.Parse(row.Split('x')[0]), PieceCount = decimal.Parse(row.Split('x')[1]) });
                element.Active = bool.Parse(fields[3]);
            }
            foreach (GenericDataElement element in items)
                Console.WriteLine("'{0}' {1} active={2} total={3} categoryError='{4}' dataError='{5}'", element.Category, element.TypeOfData,
                    element.Active, element.Data.TotalAmount, element["Category"], element["Data"]);
            Console.WriteLine("has errors: " + items.GetHasErrors("Category", "Data") + ", total of active rows: " + items.TotalAmount);

            TotalsModel totals = new TotalsModel { CountedGenericDataElements = items, DeclaredGenericDataElements = items };
            ObjectSerializer.SerializeDataContract(args[1], totals);
            TotalsModel loaded = ObjectSerializer.DeserializeDataContract<TotalsModel>(args[1]);
            Console.WriteLine("after load: {0} rows, counted generic total {1}, counted total {2}, types {3}",
                loaded.CountedGenericDataElements.Count, loaded.CountedGenericTotal, loaded.CountedTotal,
                string.Join(",", loaded.CountedGenericDataElements.Select(e => e.Data.GetType().Name)));
            return loaded.CountedGenericTotal == items.TotalAmount ? 0 : 1;
        }
    }
}
