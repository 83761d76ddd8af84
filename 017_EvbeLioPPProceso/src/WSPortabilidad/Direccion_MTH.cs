namespace EvbeLio.PP.Proceso.WSPortabilidad {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Xml.Schema;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Direccion_MTH : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODDIRECCIONField;
        
        private string cODTIPOVIAPRINCIPALField;
        
        private System.Nullable<decimal> nUMVIAPRINCIPALField;
        
        private string cODLETRAVIAPRINCIPALField;
        
        private string cODPREFIJOField;
        
        private string cODLETRAPREFIJOField;
        
        private string cODORIENTACIONVIAPRINCIPALField;
        
        private System.Nullable<decimal> nUMVIASECUNDARIAField;
        
        private string cODLETRAVIASECUNDARIAField;
        
        private string cODSUFIJOField;
        
        private string cODLETRASUFIJOField;
        
        private System.Nullable<decimal> nUMPLACAField;
        
        private string cODORIENTACIONVIASECUNDARIAField;
        
        private string cOMPLEMENTOField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal CODDIRECCION {
            get {
                return this.cODDIRECCIONField;
            }
            set {
                this.cODDIRECCIONField = value;
                this.RaisePropertyChanged("CODDIRECCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CODTIPOVIAPRINCIPAL {
            get {
                return this.cODTIPOVIAPRINCIPALField;
            }
            set {
                this.cODTIPOVIAPRINCIPALField = value;
                this.RaisePropertyChanged("CODTIPOVIAPRINCIPAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<decimal> NUMVIAPRINCIPAL {
            get {
                return this.nUMVIAPRINCIPALField;
            }
            set {
                this.nUMVIAPRINCIPALField = value;
                this.RaisePropertyChanged("NUMVIAPRINCIPAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string CODLETRAVIAPRINCIPAL {
            get {
                return this.cODLETRAVIAPRINCIPALField;
            }
            set {
                this.cODLETRAVIAPRINCIPALField = value;
                this.RaisePropertyChanged("CODLETRAVIAPRINCIPAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string CODPREFIJO {
            get {
                return this.cODPREFIJOField;
            }
            set {
                this.cODPREFIJOField = value;
                this.RaisePropertyChanged("CODPREFIJO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CODLETRAPREFIJO {
            get {
                return this.cODLETRAPREFIJOField;
            }
            set {
                this.cODLETRAPREFIJOField = value;
                this.RaisePropertyChanged("CODLETRAPREFIJO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CODORIENTACIONVIAPRINCIPAL {
            get {
                return this.cODORIENTACIONVIAPRINCIPALField;
            }
            set {
                this.cODORIENTACIONVIAPRINCIPALField = value;
                this.RaisePropertyChanged("CODORIENTACIONVIAPRINCIPAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public System.Nullable<decimal> NUMVIASECUNDARIA {
            get {
                return this.nUMVIASECUNDARIAField;
            }
            set {
                this.nUMVIASECUNDARIAField = value;
                this.RaisePropertyChanged("NUMVIASECUNDARIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string CODLETRAVIASECUNDARIA {
            get {
                return this.cODLETRAVIASECUNDARIAField;
            }
            set {
                this.cODLETRAVIASECUNDARIAField = value;
                this.RaisePropertyChanged("CODLETRAVIASECUNDARIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string CODSUFIJO {
            get {
                return this.cODSUFIJOField;
            }
            set {
                this.cODSUFIJOField = value;
                this.RaisePropertyChanged("CODSUFIJO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string CODLETRASUFIJO {
            get {
                return this.cODLETRASUFIJOField;
            }
            set {
                this.cODLETRASUFIJOField = value;
                this.RaisePropertyChanged("CODLETRASUFIJO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<decimal> NUMPLACA {
            get {
                return this.nUMPLACAField;
            }
            set {
                this.nUMPLACAField = value;
                this.RaisePropertyChanged("NUMPLACA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string CODORIENTACIONVIASECUNDARIA {
            get {
                return this.cODORIENTACIONVIASECUNDARIAField;
            }
            set {
                this.cODORIENTACIONVIASECUNDARIAField = value;
                this.RaisePropertyChanged("CODORIENTACIONVIASECUNDARIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string COMPLEMENTO {
            get {
                return this.cOMPLEMENTOField;
            }
            set {
                this.cOMPLEMENTOField = value;
                this.RaisePropertyChanged("COMPLEMENTO");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
