namespace EvbeLio.PP.Proceso.WSPortabilidad {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    public class VinculacionDet_MPP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODEMPLEADOField;
        
        private decimal vINCULACIONDETField;
        
        private decimal nUMVINCULACIONField;
        
        private System.Nullable<System.DateTime> fECHAINIField;
        
        private System.Nullable<System.DateTime> fECHAFINField;
        
        private decimal cODESQUEMAField;
        
        private string cODCARGOEMPRESAField;
        
        private decimal cODNIVELCONTRATACIONField;
        
        private decimal cODFRECUENCIAField;

        private decimal cODDEDICACIONLABORALField;
        
        private string cODCENTROCOSTOField;
        
        private decimal bASICOField;
        
        private decimal cODTURNOField;
        
        private decimal cODSITUACIONLABORALField;
        
        private string cODENCARGOField;
        
        private System.Nullable<decimal> bASICOENCARGOField;
        
        private decimal cODGRUPORIESGOField;
        
        private System.Nullable<decimal> cODSUCURSALField;
        
        private string cODDEPENDENCIAField;
        
        private string mANEJAPUNTOSField;
        
        private decimal cODVINCULACIONNOVEDADField;
        
        private decimal cODAREAField;
        
        private decimal cODCIUDADUBICACIONLABORALField;
        
        private decimal tIPOREGField;
        
        private System.Nullable<decimal> rEFNUMVINCULACIONField;
        
        private decimal rEALVINCULACIONDETField;
        
        private System.Nullable<decimal> rEFVINCULACIONDETField;
        
        private System.Nullable<decimal> cODAREAEDUCATIVAField;
        
        private System.Nullable<decimal> cODNIVELEDUCACIONField;
        
        private System.Nullable<decimal> cODNIVELDICTAField;
        
        private decimal cODVINCULACIONTIPOField;
        
        private string oBSField;
        
        private System.Nullable<decimal> cODACTOADMINISTRATIVOField;
        
        private System.Nullable<System.DateTime> fECHAACTOADMINISTRATIVOField;
        
        private string nUMEROACTOADMINISTRATIVOField;
        
        private System.DateTime fECHACREACIONField;
        
        private string uSUARIOField;
        
        private decimal hORASTRABField;
        
        private System.Nullable<decimal> cODAREAEDUCATIVATECNICAField;
        
        private System.Nullable<decimal> oRIGENField;
        
        private System.Nullable<decimal> dETORIGENField;
        
        private System.Nullable<decimal> dETORIGEN2Field;
        
        private string gRADOField;
        
        private string gRADOENCARGOField;
        
        private System.Nullable<System.DateTime> fECHAINILIQField;
        
        private System.Nullable<System.DateTime> fECHAFINLIQField;
        
        private System.Nullable<System.DateTime> fECHALIQRETROACTIVOField;
        
        private string oTRAAREAEDUCATIVATECNICAField;
        
        private string cODDEPENDENCIAENCARGOField;
        
        private string cODCENTROCOSTOENCARGOField;
        
        private System.Nullable<System.DateTime> fECHAMODIFICACIONField;
        
        private System.Nullable<System.DateTime> fECHAMONITOREOField;
        
        private System.Nullable<decimal> cODOCURRENCIAField;
        
        private System.Nullable<decimal> cODOCURRENCIAREFField;
        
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
        public decimal VINCULACIONDET {
            get {
                return this.vINCULACIONDETField;
            }
            set {
                this.vINCULACIONDETField = value;
                this.RaisePropertyChanged("VINCULACIONDET");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public decimal NUMVINCULACION {
            get {
                return this.nUMVINCULACIONField;
            }
            set {
                this.nUMVINCULACIONField = value;
                this.RaisePropertyChanged("NUMVINCULACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<System.DateTime> FECHAINI {
            get {
                return this.fECHAINIField;
            }
            set {
                this.fECHAINIField = value;
                this.RaisePropertyChanged("FECHAINI");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<System.DateTime> FECHAFIN {
            get {
                return this.fECHAFINField;
            }
            set {
                this.fECHAFINField = value;
                this.RaisePropertyChanged("FECHAFIN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public decimal CODESQUEMA {
            get {
                return this.cODESQUEMAField;
            }
            set {
                this.cODESQUEMAField = value;
                this.RaisePropertyChanged("CODESQUEMA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CODCARGOEMPRESA {
            get {
                return this.cODCARGOEMPRESAField;
            }
            set {
                this.cODCARGOEMPRESAField = value;
                this.RaisePropertyChanged("CODCARGOEMPRESA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public decimal CODNIVELCONTRATACION {
            get {
                return this.cODNIVELCONTRATACIONField;
            }
            set {
                this.cODNIVELCONTRATACIONField = value;
                this.RaisePropertyChanged("CODNIVELCONTRATACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public decimal CODFRECUENCIA {
            get {
                return this.cODFRECUENCIAField;
            }
            set {
                this.cODFRECUENCIAField = value;
                this.RaisePropertyChanged("CODFRECUENCIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public decimal CODDEDICACIONLABORAL {
            get {
                return this.cODDEDICACIONLABORALField;
            }
            set {
                this.cODDEDICACIONLABORALField = value;
                this.RaisePropertyChanged("CODDEDICACIONLABORAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string CODCENTROCOSTO {
            get {
                return this.cODCENTROCOSTOField;
            }
            set {
                this.cODCENTROCOSTOField = value;
                this.RaisePropertyChanged("CODCENTROCOSTO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public decimal BASICO {
            get {
                return this.bASICOField;
            }
            set {
                this.bASICOField = value;
                this.RaisePropertyChanged("BASICO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public decimal CODTURNO {
            get {
                return this.cODTURNOField;
            }
            set {
                this.cODTURNOField = value;
                this.RaisePropertyChanged("CODTURNO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public decimal CODSITUACIONLABORAL {
            get {
                return this.cODSITUACIONLABORALField;
            }
            set {
                this.cODSITUACIONLABORALField = value;
                this.RaisePropertyChanged("CODSITUACIONLABORAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CODENCARGO {
            get {
                return this.cODENCARGOField;
            }
            set {
                this.cODENCARGOField = value;
                this.RaisePropertyChanged("CODENCARGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public System.Nullable<decimal> BASICOENCARGO {
            get {
                return this.bASICOENCARGOField;
            }
            set {
                this.bASICOENCARGOField = value;
                this.RaisePropertyChanged("BASICOENCARGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public decimal CODGRUPORIESGO {
            get {
                return this.cODGRUPORIESGOField;
            }
            set {
                this.cODGRUPORIESGOField = value;
                this.RaisePropertyChanged("CODGRUPORIESGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public System.Nullable<decimal> CODSUCURSAL {
            get {
                return this.cODSUCURSALField;
            }
            set {
                this.cODSUCURSALField = value;
                this.RaisePropertyChanged("CODSUCURSAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string CODDEPENDENCIA {
            get {
                return this.cODDEPENDENCIAField;
            }
            set {
                this.cODDEPENDENCIAField = value;
                this.RaisePropertyChanged("CODDEPENDENCIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string MANEJAPUNTOS {
            get {
                return this.mANEJAPUNTOSField;
            }
            set {
                this.mANEJAPUNTOSField = value;
                this.RaisePropertyChanged("MANEJAPUNTOS");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public decimal CODVINCULACIONNOVEDAD {
            get {
                return this.cODVINCULACIONNOVEDADField;
            }
            set {
                this.cODVINCULACIONNOVEDADField = value;
                this.RaisePropertyChanged("CODVINCULACIONNOVEDAD");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public decimal CODAREA {
            get {
                return this.cODAREAField;
            }
            set {
                this.cODAREAField = value;
                this.RaisePropertyChanged("CODAREA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public decimal CODCIUDADUBICACIONLABORAL {
            get {
                return this.cODCIUDADUBICACIONLABORALField;
            }
            set {
                this.cODCIUDADUBICACIONLABORALField = value;
                this.RaisePropertyChanged("CODCIUDADUBICACIONLABORAL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public decimal TIPOREG {
            get {
                return this.tIPOREGField;
            }
            set {
                this.tIPOREGField = value;
                this.RaisePropertyChanged("TIPOREG");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=24)]
        public System.Nullable<decimal> REFNUMVINCULACION {
            get {
                return this.rEFNUMVINCULACIONField;
            }
            set {
                this.rEFNUMVINCULACIONField = value;
                this.RaisePropertyChanged("REFNUMVINCULACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public decimal REALVINCULACIONDET {
            get {
                return this.rEALVINCULACIONDETField;
            }
            set {
                this.rEALVINCULACIONDETField = value;
                this.RaisePropertyChanged("REALVINCULACIONDET");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public System.Nullable<decimal> REFVINCULACIONDET {
            get {
                return this.rEFVINCULACIONDETField;
            }
            set {
                this.rEFVINCULACIONDETField = value;
                this.RaisePropertyChanged("REFVINCULACIONDET");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=27)]
        public System.Nullable<decimal> CODAREAEDUCATIVA {
            get {
                return this.cODAREAEDUCATIVAField;
            }
            set {
                this.cODAREAEDUCATIVAField = value;
                this.RaisePropertyChanged("CODAREAEDUCATIVA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=28)]
        public System.Nullable<decimal> CODNIVELEDUCACION {
            get {
                return this.cODNIVELEDUCACIONField;
            }
            set {
                this.cODNIVELEDUCACIONField = value;
                this.RaisePropertyChanged("CODNIVELEDUCACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public System.Nullable<decimal> CODNIVELDICTA {
            get {
                return this.cODNIVELDICTAField;
            }
            set {
                this.cODNIVELDICTAField = value;
                this.RaisePropertyChanged("CODNIVELDICTA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public decimal CODVINCULACIONTIPO {
            get {
                return this.cODVINCULACIONTIPOField;
            }
            set {
                this.cODVINCULACIONTIPOField = value;
                this.RaisePropertyChanged("CODVINCULACIONTIPO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public string OBS {
            get {
                return this.oBSField;
            }
            set {
                this.oBSField = value;
                this.RaisePropertyChanged("OBS");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=32)]
        public System.Nullable<decimal> CODACTOADMINISTRATIVO {
            get {
                return this.cODACTOADMINISTRATIVOField;
            }
            set {
                this.cODACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("CODACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=33)]
        public System.Nullable<System.DateTime> FECHAACTOADMINISTRATIVO {
            get {
                return this.fECHAACTOADMINISTRATIVOField;
            }
            set {
                this.fECHAACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("FECHAACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string NUMEROACTOADMINISTRATIVO {
            get {
                return this.nUMEROACTOADMINISTRATIVOField;
            }
            set {
                this.nUMEROACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("NUMEROACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public System.DateTime FECHACREACION {
            get {
                return this.fECHACREACIONField;
            }
            set {
                this.fECHACREACIONField = value;
                this.RaisePropertyChanged("FECHACREACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string USUARIO {
            get {
                return this.uSUARIOField;
            }
            set {
                this.uSUARIOField = value;
                this.RaisePropertyChanged("USUARIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public decimal HORASTRAB {
            get {
                return this.hORASTRABField;
            }
            set {
                this.hORASTRABField = value;
                this.RaisePropertyChanged("HORASTRAB");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=38)]
        public System.Nullable<decimal> CODAREAEDUCATIVATECNICA {
            get {
                return this.cODAREAEDUCATIVATECNICAField;
            }
            set {
                this.cODAREAEDUCATIVATECNICAField = value;
                this.RaisePropertyChanged("CODAREAEDUCATIVATECNICA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=39)]
        public System.Nullable<decimal> ORIGEN {
            get {
                return this.oRIGENField;
            }
            set {
                this.oRIGENField = value;
                this.RaisePropertyChanged("ORIGEN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=40)]
        public System.Nullable<decimal> DETORIGEN {
            get {
                return this.dETORIGENField;
            }
            set {
                this.dETORIGENField = value;
                this.RaisePropertyChanged("DETORIGEN");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=41)]
        public System.Nullable<decimal> DETORIGEN2 {
            get {
                return this.dETORIGEN2Field;
            }
            set {
                this.dETORIGEN2Field = value;
                this.RaisePropertyChanged("DETORIGEN2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public string GRADO {
            get {
                return this.gRADOField;
            }
            set {
                this.gRADOField = value;
                this.RaisePropertyChanged("GRADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public string GRADOENCARGO {
            get {
                return this.gRADOENCARGOField;
            }
            set {
                this.gRADOENCARGOField = value;
                this.RaisePropertyChanged("GRADOENCARGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=44)]
        public System.Nullable<System.DateTime> FECHAINILIQ {
            get {
                return this.fECHAINILIQField;
            }
            set {
                this.fECHAINILIQField = value;
                this.RaisePropertyChanged("FECHAINILIQ");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=45)]
        public System.Nullable<System.DateTime> FECHAFINLIQ {
            get {
                return this.fECHAFINLIQField;
            }
            set {
                this.fECHAFINLIQField = value;
                this.RaisePropertyChanged("FECHAFINLIQ");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=46)]
        public System.Nullable<System.DateTime> FECHALIQRETROACTIVO {
            get {
                return this.fECHALIQRETROACTIVOField;
            }
            set {
                this.fECHALIQRETROACTIVOField = value;
                this.RaisePropertyChanged("FECHALIQRETROACTIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=47)]
        public string OTRAAREAEDUCATIVATECNICA {
            get {
                return this.oTRAAREAEDUCATIVATECNICAField;
            }
            set {
                this.oTRAAREAEDUCATIVATECNICAField = value;
                this.RaisePropertyChanged("OTRAAREAEDUCATIVATECNICA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=48)]
        public string CODDEPENDENCIAENCARGO {
            get {
                return this.cODDEPENDENCIAENCARGOField;
            }
            set {
                this.cODDEPENDENCIAENCARGOField = value;
                this.RaisePropertyChanged("CODDEPENDENCIAENCARGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=49)]
        public string CODCENTROCOSTOENCARGO {
            get {
                return this.cODCENTROCOSTOENCARGOField;
            }
            set {
                this.cODCENTROCOSTOENCARGOField = value;
                this.RaisePropertyChanged("CODCENTROCOSTOENCARGO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=50)]
        public System.Nullable<System.DateTime> FECHAMODIFICACION {
            get {
                return this.fECHAMODIFICACIONField;
            }
            set {
                this.fECHAMODIFICACIONField = value;
                this.RaisePropertyChanged("FECHAMODIFICACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=51)]
        public System.Nullable<System.DateTime> FECHAMONITOREO {
            get {
                return this.fECHAMONITOREOField;
            }
            set {
                this.fECHAMONITOREOField = value;
                this.RaisePropertyChanged("FECHAMONITOREO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=52)]
        public System.Nullable<decimal> CODOCURRENCIA {
            get {
                return this.cODOCURRENCIAField;
            }
            set {
                this.cODOCURRENCIAField = value;
                this.RaisePropertyChanged("CODOCURRENCIA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=53)]
        public System.Nullable<decimal> CODOCURRENCIAREF {
            get {
                return this.cODOCURRENCIAREFField;
            }
            set {
                this.cODOCURRENCIAREFField = value;
                this.RaisePropertyChanged("CODOCURRENCIAREF");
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
