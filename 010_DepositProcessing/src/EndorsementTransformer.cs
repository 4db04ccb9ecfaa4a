/*
 * Fills placeholders in endorsement text: "%d" becomes the current date and time and "%b" the
 * batch number read from the registry. Extra placeholder rules can be added with AddTransform, and
 * each call to Transform applies every rule in the order it was added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CAInterfaces;
using VelroTo;
using Microsoft.Win32;

namespace DepositProcessing
{
    /// <summary>
    /// Performs the transformation described in the algorithm.
    /// </summary>
    public class EndorsementTransformer : IEndorsementTransformer
    {
        private const string RegistryLocation = @"Software\LanviTo\VELLENO\Deposit";
        private readonly IRegistrySettings _registrySettings;
        private readonly List<Transformation> _transformations = new List<Transformation>();

        public EndorsementTransformer(IRegistrySettings registrySettings)
        {
            _registrySettings = registrySettings;
            AddTransform(@"%d", GetDate);
            AddTransform("%b", GetBatchId);
        }

        /// <summary>
        /// Every replacement function is called on each call, even when its pattern is absent, so
        /// the batch number is read from the registry every time. For example, "Batch %b on %d"
        /// with batch 42 gives "Batch 42 on " followed by the date. Text produced by an earlier
        /// rule is also searched by later rules.
        /// </summary>
        public string Transform(string input)
        {
            var output = new StringBuilder(input);
            foreach (var transformation in _transformations)
            {
                output.Replace(transformation.SearchPattern, transformation.Replacement());
            }

            return output.ToString();
        }

        /// <summary>
        /// Rules added later run after the built-in date and batch rules.
        /// </summary>
        public void AddTransform(string searchPattern, Func<string> replacement)
        {
            _transformations.Add(new Transformation(searchPattern, replacement));
        }

        /// <summary>
        /// Formatting with only a format provider uses the current culture's general date and time
        /// pattern.
        /// </summary>
        private static string GetDate()
        {
            return DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
        }

        private string GetBatchId()
        {
            // Reads the number on every call; the default passed for a missing value is null.
            var batchNumber = _registrySettings.GetInt(RegistryHive.LocalMachine, RegistryLocation, "BatchNumber", null,
                RegistryView.Default);

            return batchNumber.ToString();
        }

        private class Transformation
        {
            private readonly Func<string> _replacement;
            private readonly string _searchPattern;

            public Transformation(string searchPattern, Func<string> replacement)
            {
                _searchPattern = searchPattern;
                _replacement = replacement;
            }

            public Func<string> Replacement
            {
                get { return _replacement; }
            }

            public string SearchPattern
            {
                get { return _searchPattern; }
            }
        }
    }
}
