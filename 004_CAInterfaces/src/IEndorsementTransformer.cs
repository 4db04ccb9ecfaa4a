/*
 * Defines a text transformer: callers register search patterns, each with a function that produces
 * its replacement text, and Transform applies them to an input.
 */
using System;

namespace CAInterfaces
{
    public interface IEndorsementTransformer
    {
        string Transform(String input);
        void AddTransform(string searchPattern, Func<string> replacement);
    }
}
