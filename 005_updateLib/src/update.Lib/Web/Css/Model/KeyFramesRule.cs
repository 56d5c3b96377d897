using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// <c>@keyframes name { key frames }</c> (<see cref="AtRule.Name"/> may carry a vendor prefix).
    /// </summary>
    public class KeyFramesRule : AtRule
    {
        public string AnimationName { get; set; }

        public IList<KeyFrameRule> KeyFrames { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteIdentifier("@" + Name);
            writer.WriteIdentifier(AnimationName);
            writer.WriteRuleStart();
            if (KeyFrames != null)
                foreach (var keyFrame in KeyFrames)
                    keyFrame.Write(writer);
            writer.WriteRuleEnd();
        }
    }
}
