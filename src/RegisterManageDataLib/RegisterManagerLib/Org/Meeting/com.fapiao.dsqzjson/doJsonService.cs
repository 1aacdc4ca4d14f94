namespace RegisterManagerLib.Meeting.com.fapiao.dsqzjson {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void doJsonServiceCompletedEventHandler(object sender, doJsonServiceCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1586.0")]
    public delegate void doServiceCompletedEventHandler(object sender, doServiceCompletedEventArgs e);
}
