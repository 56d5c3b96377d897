/*
 * Data contract that pairs an ErrorUid with a message for serialization; ToString prints both
 * fields using the current culture.
 */
namespace update.Lib.Contracts.Exceptions
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://schema.crmvendor.example/services")]
    public class Fault
    {
        [DataMember]
        public ErrorUid ErrorUid { get; set; }

        [DataMember]
        public string Message { get; set; }

        public override string ToString()
        {
            return string.Format("ErrorUid: {0}, Message: {1}", ErrorUid, Message);
        }
    }
}
