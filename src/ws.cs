#pragma warning disable 1591

using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="SSODirectoryServiceSoapBinding", Namespace="/pf-ws/services/SSODirectoryService")]
[System.Xml.Serialization.SoapIncludeAttribute(typeof(SSOEntity))]
[System.Xml.Serialization.SoapIncludeAttribute(typeof(NameId))]
public class SSODirectoryServiceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback getIDPListOperationCompleted;
    
    private System.Threading.SendOrPostCallback getSPListOperationCompleted;
    
    private System.Threading.SendOrPostCallback getAdapterInstanceListOperationCompleted;

    protected override System.Net.WebRequest GetWebRequest(Uri uri)
    {
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)base.GetWebRequest(uri);

        if (PreAuthenticate)
        {
            System.Net.NetworkCredential credential = Credentials.GetCredential(uri, "Basic");

            if (credential != null)
            {
                byte[] authBytes = System.Text.UTF8Encoding.UTF8.GetBytes(string.Concat(credential.UserName, ":", credential.Password));

                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(authBytes);
            }
            else 
            {
                throw new ApplicationException("No network credentials");
            }
        }
        return request;
    }

    public SSODirectoryServiceService() {
        this.Url = Com.EldaVex.TelroTro.SampleApp.SampleAppUtility.Links.hostPF + "/pf-ws/services/SSODirectoryService";
    }
    
    public event getIDPListCompletedEventHandler getIDPListCompleted;
    
    public event getSPListCompletedEventHandler getSPListCompleted;
    
    public event getAdapterInstanceListCompletedEventHandler getAdapterInstanceListCompleted;
    
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://ws.eldavex.com", ResponseNamespace="/pf-ws/services/SSODirectoryService")]
    [return: System.Xml.Serialization.SoapElementAttribute("getIDPListReturn")]
    public SSOEntity[] getIDPList() {
        object[] results = this.Invoke("getIDPList", new object[0]);
        return ((SSOEntity[])(results[0]));
    }
    
    public System.IAsyncResult BegingetIDPList(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getIDPList", new object[0], callback, asyncState);
    }

    public SSOEntity[] EndgetIDPList(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((SSOEntity[])(results[0]));
    }

    public void getIDPListAsync() {
        this.getIDPListAsync(null);
    }

    public void getIDPListAsync(object userState) {
        if ((this.getIDPListOperationCompleted == null)) {
            this.getIDPListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetIDPListOperationCompleted);
        }
        this.InvokeAsync("getIDPList", new object[0], this.getIDPListOperationCompleted, userState);
    }
    
    private void OngetIDPListOperationCompleted(object arg) {
        if ((this.getIDPListCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getIDPListCompleted(this, new getIDPListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://ws.eldavex.com", ResponseNamespace="/pf-ws/services/SSODirectoryService")]
    [return: System.Xml.Serialization.SoapElementAttribute("getSPListReturn")]
    public SSOEntity[] getSPList() {
        object[] results = this.Invoke("getSPList", new object[0]);
        return ((SSOEntity[])(results[0]));
    }
    
    public System.IAsyncResult BegingetSPList(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getSPList", new object[0], callback, asyncState);
    }

    public SSOEntity[] EndgetSPList(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((SSOEntity[])(results[0]));
    }
    
    public void getSPListAsync() {
        this.getSPListAsync(null);
    }
    
    public void getSPListAsync(object userState) {
        if ((this.getSPListOperationCompleted == null)) {
            this.getSPListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSPListOperationCompleted);
        }
        this.InvokeAsync("getSPList", new object[0], this.getSPListOperationCompleted, userState);
    }
    
    private void OngetSPListOperationCompleted(object arg) {
        if ((this.getSPListCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getSPListCompleted(this, new getSPListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://ws.eldavex.com", ResponseNamespace="/pf-ws/services/SSODirectoryService")]
    [return: System.Xml.Serialization.SoapElementAttribute("getAdapterInstanceListReturn")]
    public NameId[] getAdapterInstanceList() {
        object[] results = this.Invoke("getAdapterInstanceList", new object[0]);
        return ((NameId[])(results[0]));
    }
    
    public System.IAsyncResult BegingetAdapterInstanceList(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getAdapterInstanceList", new object[0], callback, asyncState);
    }
    
    public NameId[] EndgetAdapterInstanceList(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((NameId[])(results[0]));
    }
    
    public void getAdapterInstanceListAsync() {
        this.getAdapterInstanceListAsync(null);
    }
    
    public void getAdapterInstanceListAsync(object userState) {
        if ((this.getAdapterInstanceListOperationCompleted == null)) {
            this.getAdapterInstanceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAdapterInstanceListOperationCompleted);
        }
        this.InvokeAsync("getAdapterInstanceList", new object[0], this.getAdapterInstanceListOperationCompleted, userState);
    }
    
    private void OngetAdapterInstanceListOperationCompleted(object arg) {
        if ((this.getAdapterInstanceListCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getAdapterInstanceListCompleted(this, new getAdapterInstanceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:BeanService")]
public class SSOEntity {
    
    private string companyField;
    
    private string entityIdField;

    [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
    public string company {
        get {
            return this.companyField;
        }
        set {
            this.companyField = value;
        }
    }
    
    [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
    public string entityId {
        get {
            return this.entityIdField;
        }
        set {
            this.entityIdField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:BeanService")]
public class NameId {
    
    private string idField;
    
    private string nameField;

    [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class getIDPListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal getIDPListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public SSOEntity[] Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((SSOEntity[])(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class getSPListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal getSPListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public SSOEntity[] Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((SSOEntity[])(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class getAdapterInstanceListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal getAdapterInstanceListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public NameId[] Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((NameId[])(this.results[0]));
        }
    }
}

#pragma warning restore 1591
