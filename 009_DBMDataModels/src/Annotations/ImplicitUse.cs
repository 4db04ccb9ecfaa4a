using System;

namespace DBMDataModels.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 1,
        /// <summary>Indirectly marked entity is processed as used (read, get or setter usage, before operator etc.).</summary>
        Assign = 2,
        /// <summary>Indirectly marked type is processed like it was used. Object creation without parameters is an example of such instantiation.</summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>Indirectly marked type processed like it was used (for example, new(arg_1, ..., arg_n) operator).</summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

}
