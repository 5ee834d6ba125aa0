namespace MobileSupervisor.View
{
    /// <summary>
    /// One bill's manifest answers ("True"/"False" ticks), serialized with XmlSerializer as
    /// &lt;QuestionAnswerManifest&gt;&lt;BillID/&gt;&lt;LOB/&gt;&lt;Lock/&gt;&lt;NA/&gt;&lt;CLR/&gt;&lt;/QuestionAnswerManifest&gt;.
    /// </summary>
    public class QuestionAnswerManifest
    {
        public string BillID;
        public string LOB;
        public string Lock;
        public string NA;
        public string CLR;
        // An explicit constructor is required
        // so you should create one.
        public QuestionAnswerManifest()
        {
            this.BillID = null;
            this.LOB = null;
            this.Lock = null;
            this.NA = null;
            this.CLR = null;
        }

        public QuestionAnswerManifest(string billId, string lob, string @lock, string na, string clr)
        {
            this.BillID = billId;
            this.LOB = lob;
            this.Lock = @lock;
            this.NA = na;
            this.CLR = clr;
        }
    }

    /// <summary>
    /// Root of the manifest answer XML. Items is typed object[] so it can take
    /// ManifestQueAns.ToArray() directly. The attribute tells XmlSerializer that each element is a
    /// QuestionAnswerManifest.
    /// </summary>
    public class QuestionAnswerHeaderManifest
    {
        [System.Xml.Serialization.XmlElement("QuestionAnswerManifest", typeof(QuestionAnswerManifest))]
        public object[] Items;
    }
}
