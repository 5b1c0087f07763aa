namespace TelveLia.CardService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PERSONINFOW", Namespace = "http://tempuri.org/")]
    [System.SerializableAttribute()]
    public partial class PERSONINFOW : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sexField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string birthdayField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string addressField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cardIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string policeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string validStartField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string validEndField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sexCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nationCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string appendMsgField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string name
        {
            get { return this.nameField; }
            set
            {
                if ((object.ReferenceEquals(this.nameField, value) != true))
                {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string sex
        {
            get { return this.sexField; }
            set
            {
                if ((object.ReferenceEquals(this.sexField, value) != true))
                {
                    this.sexField = value;
                    this.RaisePropertyChanged("sex");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
        public string nation
        {
            get { return this.nationField; }
            set
            {
                if ((object.ReferenceEquals(this.nationField, value) != true))
                {
                    this.nationField = value;
                    this.RaisePropertyChanged("nation");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
        public string birthday
        {
            get { return this.birthdayField; }
            set
            {
                if ((object.ReferenceEquals(this.birthdayField, value) != true))
                {
                    this.birthdayField = value;
                    this.RaisePropertyChanged("birthday");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 4)]
        public string address
        {
            get { return this.addressField; }
            set
            {
                if ((object.ReferenceEquals(this.addressField, value) != true))
                {
                    this.addressField = value;
                    this.RaisePropertyChanged("address");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 5)]
        public string cardId
        {
            get { return this.cardIdField; }
            set
            {
                if ((object.ReferenceEquals(this.cardIdField, value) != true))
                {
                    this.cardIdField = value;
                    this.RaisePropertyChanged("cardId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 6)]
        public string police
        {
            get { return this.policeField; }
            set
            {
                if ((object.ReferenceEquals(this.policeField, value) != true))
                {
                    this.policeField = value;
                    this.RaisePropertyChanged("police");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 7)]
        public string validStart
        {
            get { return this.validStartField; }
            set
            {
                if ((object.ReferenceEquals(this.validStartField, value) != true))
                {
                    this.validStartField = value;
                    this.RaisePropertyChanged("validStart");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 8)]
        public string validEnd
        {
            get { return this.validEndField; }
            set
            {
                if ((object.ReferenceEquals(this.validEndField, value) != true))
                {
                    this.validEndField = value;
                    this.RaisePropertyChanged("validEnd");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 9)]
        public string sexCode
        {
            get { return this.sexCodeField; }
            set
            {
                if ((object.ReferenceEquals(this.sexCodeField, value) != true))
                {
                    this.sexCodeField = value;
                    this.RaisePropertyChanged("sexCode");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 10)]
        public string nationCode
        {
            get { return this.nationCodeField; }
            set
            {
                if ((object.ReferenceEquals(this.nationCodeField, value) != true))
                {
                    this.nationCodeField = value;
                    this.RaisePropertyChanged("nationCode");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 11)]
        public string appendMsg
        {
            get { return this.appendMsgField; }
            set
            {
                if ((object.ReferenceEquals(this.appendMsgField, value) != true))
                {
                    this.appendMsgField = value;
                    this.RaisePropertyChanged("appendMsg");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class HelloWordRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "HelloWord", Namespace = "http://tempuri.org/", Order = 0)]
        public TelveLia.CardService.HelloWordRequestBody Body;

        public HelloWordRequest()
        {
        }

        public HelloWordRequest(TelveLia.CardService.HelloWordRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class HelloWordRequestBody
    {
        public HelloWordRequestBody()
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class HelloWordResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "HelloWordResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public TelveLia.CardService.HelloWordResponseBody Body;

        public HelloWordResponse()
        {
        }

        public HelloWordResponse(TelveLia.CardService.HelloWordResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://tempuri.org/")]
    public partial class HelloWordResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string HelloWordResult;

        public HelloWordResponseBody()
        {
        }

        public HelloWordResponseBody(string HelloWordResult)
        {
            this.HelloWordResult = HelloWordResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class UpCardInfoRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "UpCardInfo", Namespace = "http://tempuri.org/", Order = 0)]
        public TelveLia.CardService.UpCardInfoRequestBody Body;

        public UpCardInfoRequest()
        {
        }

        public UpCardInfoRequest(TelveLia.CardService.UpCardInfoRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://tempuri.org/")]
    public partial class UpCardInfoRequestBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string tbName;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
        public TelveLia.CardService.PERSONINFOW person;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
        public byte[] imgByte;

        public UpCardInfoRequestBody()
        {
        }

        public UpCardInfoRequestBody(string tbName, TelveLia.CardService.PERSONINFOW person, byte[] imgByte)
        {
            this.tbName = tbName;
            this.person = person;
            this.imgByte = imgByte;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class UpCardInfoResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "UpCardInfoResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public TelveLia.CardService.UpCardInfoResponseBody Body;

        public UpCardInfoResponse()
        {
        }

        public UpCardInfoResponse(TelveLia.CardService.UpCardInfoResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class UpCardInfoResponseBody
    {
        public UpCardInfoResponseBody()
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class Service1SoapClient : System.ServiceModel.ClientBase<TelveLia.CardService.Service1Soap>, TelveLia.CardService.Service1Soap
    {
        public Service1SoapClient()
        {
        }

        public Service1SoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public Service1SoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public Service1SoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public Service1SoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TelveLia.CardService.HelloWordResponse TelveLia.CardService.Service1Soap.HelloWord(TelveLia.CardService.HelloWordRequest request)
        {
            return base.Channel.HelloWord(request);
        }

        public string HelloWord()
        {
            TelveLia.CardService.HelloWordRequest inValue = new TelveLia.CardService.HelloWordRequest();
            inValue.Body = new TelveLia.CardService.HelloWordRequestBody();
            TelveLia.CardService.HelloWordResponse retVal = ((TelveLia.CardService.Service1Soap)(this)).HelloWord(inValue);
            return retVal.Body.HelloWordResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TelveLia.CardService.UpCardInfoResponse TelveLia.CardService.Service1Soap.UpCardInfo(TelveLia.CardService.UpCardInfoRequest request)
        {
            return base.Channel.UpCardInfo(request);
        }

        public void UpCardInfo(string tbName, TelveLia.CardService.PERSONINFOW person, byte[] imgByte)
        {
            TelveLia.CardService.UpCardInfoRequest inValue = new TelveLia.CardService.UpCardInfoRequest();
            inValue.Body = new TelveLia.CardService.UpCardInfoRequestBody();
            inValue.Body.tbName = tbName;
            inValue.Body.person = person;
            inValue.Body.imgByte = imgByte;
            TelveLia.CardService.UpCardInfoResponse retVal = ((TelveLia.CardService.Service1Soap)(this)).UpCardInfo(inValue);
        }
    }
}
