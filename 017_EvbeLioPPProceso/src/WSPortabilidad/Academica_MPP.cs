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
    public class Academica_MPP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODEMPLEADOField;
        
        private decimal cONSECUTIVOField;
        
        private System.Nullable<System.DateTime> fECHAINIField;
        
        private decimal cODAREACONOCIMIENTOField;
        
        private string pROGRAMAField;
        
        private decimal cODINSTITUCIONField;
        
        private string iNSTITUCIONField;
        
        private System.Nullable<System.DateTime> fECHAFINField;
        
        private decimal aCREDITADOField;
        
        private string cODMODALIDADACADEMICAField;
        
        private System.Nullable<decimal> iNTENSIDADField;
        
        private System.Nullable<decimal> cODMEDIDATIEMPOField;
        
        private string cODTIPOESTUDIOField;
        
        private System.Nullable<decimal> pERIODOAPROBADOField;
        
        private string tARJETAPROFESIONALField;
        
        private System.Nullable<decimal> cODNIVELEDUCACIONField;
        
        private string aCTAGRADOField;
        
        private System.Nullable<System.DateTime> fECHAGRADOField;
        
        private string fOLIOField;
        
        private string lIBROField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal CODEMPLEADO {
            get {
                return this.cODEMPLEADOField;
            }
            set {
                this.cODEMPLEADOField = value;
                this.RaisePropertyChanged("CODEMPLEADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public decimal CONSECUTIVO {
            get {
                return this.cONSECUTIVOField;
            }
            set {
                this.cONSECUTIVOField = value;
                this.RaisePropertyChanged("CONSECUTIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime> FECHAINI {
            get {
                return this.fECHAINIField;
            }
            set {
                this.fECHAINIField = value;
                this.RaisePropertyChanged("FECHAINI");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal CODAREACONOCIMIENTO {
            get {
                return this.cODAREACONOCIMIENTOField;
            }
            set {
                this.cODAREACONOCIMIENTOField = value;
                this.RaisePropertyChanged("CODAREACONOCIMIENTO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string PROGRAMA {
            get {
                return this.pROGRAMAField;
            }
            set {
                this.pROGRAMAField = value;
                this.RaisePropertyChanged("PROGRAMA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public decimal CODINSTITUCION {
            get {
                return this.cODINSTITUCIONField;
            }
            set {
                this.cODINSTITUCIONField = value;
                this.RaisePropertyChanged("CODINSTITUCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string INSTITUCION {
            get {
                return this.iNSTITUCIONField;
            }
            set {
                this.iNSTITUCIONField = value;
                this.RaisePropertyChanged("INSTITUCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public System.Nullable<System.DateTime> FECHAFIN {
            get {
                return this.fECHAFINField;
            }
            set {
                this.fECHAFINField = value;
                this.RaisePropertyChanged("FECHAFIN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public decimal ACREDITADO {
            get {
                return this.aCREDITADOField;
            }
            set {
                this.aCREDITADOField = value;
                this.RaisePropertyChanged("ACREDITADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string CODMODALIDADACADEMICA {
            get {
                return this.cODMODALIDADACADEMICAField;
            }
            set {
                this.cODMODALIDADACADEMICAField = value;
                this.RaisePropertyChanged("CODMODALIDADACADEMICA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public System.Nullable<decimal> INTENSIDAD {
            get {
                return this.iNTENSIDADField;
            }
            set {
                this.iNTENSIDADField = value;
                this.RaisePropertyChanged("INTENSIDAD");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<decimal> CODMEDIDATIEMPO {
            get {
                return this.cODMEDIDATIEMPOField;
            }
            set {
                this.cODMEDIDATIEMPOField = value;
                this.RaisePropertyChanged("CODMEDIDATIEMPO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string CODTIPOESTUDIO {
            get {
                return this.cODTIPOESTUDIOField;
            }
            set {
                this.cODTIPOESTUDIOField = value;
                this.RaisePropertyChanged("CODTIPOESTUDIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
        public System.Nullable<decimal> PERIODOAPROBADO {
            get {
                return this.pERIODOAPROBADOField;
            }
            set {
                this.pERIODOAPROBADOField = value;
                this.RaisePropertyChanged("PERIODOAPROBADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string TARJETAPROFESIONAL {
            get {
                return this.tARJETAPROFESIONALField;
            }
            set {
                this.tARJETAPROFESIONALField = value;
                this.RaisePropertyChanged("TARJETAPROFESIONAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public System.Nullable<decimal> CODNIVELEDUCACION {
            get {
                return this.cODNIVELEDUCACIONField;
            }
            set {
                this.cODNIVELEDUCACIONField = value;
                this.RaisePropertyChanged("CODNIVELEDUCACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string ACTAGRADO {
            get {
                return this.aCTAGRADOField;
            }
            set {
                this.aCTAGRADOField = value;
                this.RaisePropertyChanged("ACTAGRADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public System.Nullable<System.DateTime> FECHAGRADO {
            get {
                return this.fECHAGRADOField;
            }
            set {
                this.fECHAGRADOField = value;
                this.RaisePropertyChanged("FECHAGRADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string FOLIO {
            get {
                return this.fOLIOField;
            }
            set {
                this.fOLIOField = value;
                this.RaisePropertyChanged("FOLIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string LIBRO {
            get {
                return this.lIBROField;
            }
            set {
                this.lIBROField = value;
                this.RaisePropertyChanged("LIBRO");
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
