/*
 * Records a setup issue with a severity, a text and extra detail. ToString gives "Severity: Text"
 * and leaves AdditionalInfo out.
 */
namespace update.Lib.Contracts.Setup
{
    public sealed class SetupIssue
    {
        public SetupIssue(Severity severity, string text, string additionalInfo)
        {
            Severity   = severity;
            this.Text = text;
            AdditionalInfo  = additionalInfo;
        }

        public string AdditionalInfo { get; set; }

        public string Text { get; set; }

        public Severity Severity { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Severity, Text);
        }
    }
}
