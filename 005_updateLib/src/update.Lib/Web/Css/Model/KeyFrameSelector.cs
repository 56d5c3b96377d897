namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// The selector of a key frame: <c>from</c>, <c>to</c> or a percentage (<c>50%</c>).
    /// </summary>
    public class KeyFrameSelector
    {
        public string Identifier { get; set; }
    }
}
