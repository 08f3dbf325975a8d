// Stand-in for Ixlelin.Framework.Business, the maker's base of business logic, which no registry serves.
using System;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>The transaction and session that a business object works in.</summary>
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    public class XEventArgs
    {
        public int Top { get; set; }
        public VContexts Data { get; set; } = new VContexts();
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
    }

    /// <summary>A rule that refused: the field (Name), the message code (Logistic) and what it refers to (Refx).</summary>
    public class LogisticException : Exception
    {
        public string Name { get; }
        public string Logistic { get; }
        public string Refx { get; }
        public LogisticException(string Name, string Logistic, string Refx) : base(Name + ": " + Logistic + " " + Refx)
        {
            this.Name = Name;
            this.Logistic = Logistic;
            this.Refx = Refx;
        }
    }
}
