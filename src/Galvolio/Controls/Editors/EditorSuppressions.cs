namespace Galvolio.Controls.Editors
{
    /// <summary>
    /// Category and check-id texts for the code-analysis suppressions of the editors.
    /// </summary>
    internal static class EditorSuppressions
    {
        public const string SourceCategory = "Galvolio.Controls.Editors";

        internal static class SourceFxCop
        {
            public const string MemberNaming = "Microsoft.Naming";
            public const string Performance = "Microsoft.Performance";

            internal static class Id
            {
                public const string PropertyNameCannotBeEqualToTypeName = "PropertyNameCannotBeEqualToTypeName";
                public const string ReviseToCalculateIfMemberNotCalledFrequently = "ReviseToCalculateIfMemberNotCalledFrequently";
                public const string DoNotCallPropertiesThatCloneValuesInLoops = "DoNotCallPropertiesThatCloneValuesInLoops";
            }
        }
    }
}
