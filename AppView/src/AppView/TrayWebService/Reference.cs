namespace AppView.TrayWebService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("exportSchema", IsAny=true)]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(int[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(long[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(string[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(bool[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateTime[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(float[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(double[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(decimal[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(short[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(byte[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(char[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(int))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(long))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(string))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(bool))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateTime))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(float))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(double))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(decimal))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(short))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(byte))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(char))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object))]
    [System.SerializableAttribute()]
    public partial class arrayArrayObject : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("array", typeof(anyType[][]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("long", typeof(long[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("datetime", typeof(System.DateTime[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("double", typeof(double[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("bool", typeof(bool[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("null", typeof(object[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("string", typeof(string[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ref", typeof(int[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("int", typeof(int[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("typed", typeof(AppView.TrayWebService.typedObject[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("map", typeof(mapItem[]), IsNullable=true, Namespace="http://call/Statistic")]
        public anyType[][] array;
        
        [System.NonSerializedAttribute()]
        private System.Guid __identityField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Guid __identity {
            get {
                return this.__identityField;
            }
            set {
                if ((this.__identityField.Equals(value) != true)) {
                    this.__identityField = value;
                    this.RaisePropertyChanged("__identity");
                }
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://call/Statistic")]
    public partial class anyType : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.NonSerializedAttribute()]
        private System.Guid __identityField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Guid __identity {
            get {
                return this.__identityField;
            }
            set {
                if ((this.__identityField.Equals(value) != true)) {
                    this.__identityField = value;
                    this.RaisePropertyChanged("__identity");
                }
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://call/Statistic")]
    public enum opType {
        
        OT_COUNT,
        
        OT_UNIQ_COUNT,
        
        OT_DATASET,
        
        OT_MIN,
        
        OT_MAX,
        
        OT_AVG,
        
        OT_MEDIAN,
        
        OT_SUM,
        
        OT_DICT,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("exportSchema", IsAny=true)]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://call/Statistic")]
    public partial class typedObject : anyType {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("array", typeof(anyType[][]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("long", typeof(long[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("datetime", typeof(System.DateTime[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("double", typeof(double[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("bool", typeof(bool[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("null", typeof(object[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("string", typeof(string[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ref", typeof(int[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("int", typeof(int[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("typed", typeof(typedObject[]), IsNullable=true, Namespace="http://call/Statistic")]
        [System.Xml.Serialization.XmlArrayItemAttribute("map", typeof(mapItem[]), IsNullable=true, Namespace="http://call/Statistic")]
        public anyType[] Value;
        
        [System.NonSerializedAttribute()]
        private System.Guid __identityField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public new System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
}
namespace AppView.TrayWebService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://call/Statistic")]
    public partial class mapItem {
        
        private anyType keyField;
        
        private anyType valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="")]
        public anyType key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="")]
        public anyType value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
namespace AppView.TrayWebService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStatistic", WrapperNamespace="http://webservice.server.torvara.com/", IsWrapped=true)]
    public partial class getStatisticRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getStatistic", Namespace="http://webservice.server.torvara.com/", Order=0)]
        public AppView.TrayWebService.getStatisticRequestBody Body;
        
        public getStatisticRequest() {
        }
        
        public getStatisticRequest(AppView.TrayWebService.getStatisticRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://webservice.server.torvara.com/")]
    public partial class getStatisticRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int[] arg0;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int arg1;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public AppView.TrayWebService.opType arg2;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.DateTime arg3;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int arg4;
        
        public getStatisticRequestBody() {
        }
        
        public getStatisticRequestBody(int[] arg0, int arg1, AppView.TrayWebService.opType arg2, System.DateTime arg3, int arg4) {
            this.arg0 = arg0;
            this.arg1 = arg1;
            this.arg2 = arg2;
            this.arg3 = arg3;
            this.arg4 = arg4;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStatisticResponse", WrapperNamespace="http://webservice.server.torvara.com/", IsWrapped=true)]
    public partial class getStatisticResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getStatisticResponse", Namespace="http://webservice.server.torvara.com/", Order=0)]
        public AppView.TrayWebService.getStatisticResponseBody Body;
        
        public getStatisticResponse() {
        }
        
        public getStatisticResponse(AppView.TrayWebService.getStatisticResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://webservice.server.torvara.com/")]
    public partial class getStatisticResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public AppView.TrayWebService.arrayArrayObject @return;
        
        public getStatisticResponseBody() {
        }
        
        public getStatisticResponseBody(AppView.TrayWebService.arrayArrayObject @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getTicket", WrapperNamespace="http://webservice.server.torvara.com/", IsWrapped=true)]
    public partial class getTicketRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getTicket", Namespace="http://webservice.server.torvara.com/", Order=0)]
        public AppView.TrayWebService.getTicketRequestBody Body;
        
        public getTicketRequest() {
        }
        
        public getTicketRequest(AppView.TrayWebService.getTicketRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://webservice.server.torvara.com/")]
    public partial class getTicketRequestBody {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getTicketResponse", WrapperNamespace="http://webservice.server.torvara.com/", IsWrapped=true)]
    public partial class getTicketResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getTicketResponse", Namespace="http://webservice.server.torvara.com/", Order=0)]
        public AppView.TrayWebService.getTicketResponseBody Body;
        
        public getTicketResponse() {
        }
        
        public getTicketResponse(AppView.TrayWebService.getTicketResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://webservice.server.torvara.com/")]
    public partial class getTicketResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public anyType1 @return;
        
        public getTicketResponseBody() {
        }
        
        public getTicketResponseBody(anyType1 @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="anyType", Namespace="http://call/Statistic")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(int[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(long[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(string[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(bool[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(System.DateTime[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(float[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(double[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(decimal[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(short[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(byte[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(char[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(int))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(long))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(string))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(bool))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(System.DateTime))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(float))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(double))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(decimal))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(short))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(byte))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(char))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object))]
    public partial class anyType1 : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid __identityField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Guid __identity {
            get {
                return this.__identityField;
            }
            set {
                if ((this.__identityField.Equals(value) != true)) {
                    this.__identityField = value;
                    this.RaisePropertyChanged("__identity");
                }
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace AppView.TrayWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://webservice.server.torvara.com/", ConfigurationName="TrayWebService.TrayWebService")]
    public interface TrayWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AppView.TrayWebService.typedObject))]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        AppView.TrayWebService.getStatisticResponse getStatistic(AppView.TrayWebService.getStatisticRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AppView.TrayWebService.typedObject))]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        AppView.TrayWebService.getTicketResponse getTicket(AppView.TrayWebService.getTicketRequest request);
    }
}
