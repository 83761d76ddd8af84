namespace EvbeLio.PP.Proceso.WSPortabilidad {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Vinculacion_MPP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODEMPLEADOField;
        
        private decimal nUMVINCULACIONField;
        
        private System.DateTime fECHAINGRESONOMINAField;
        
        private System.DateTime fECHAINGRESOEMPRESAField;
        
        private decimal cODVINCULACIONCATEGORIAField;
        
        private decimal cODVINCULACIONESTADOField;
        
        private decimal cODVACACIONESMETODOField;
        
        private decimal cODCALENDARIOField;
        
        private System.Nullable<decimal> nOMBRAMIENTOCODACTOADMINField;
        
        private System.Nullable<System.DateTime> nOMBRAMIENTOFECHAField;
        
        private string nOMBRAMIENTONUMEROField;
        
        private System.Nullable<decimal> pOSESIONCODACTOADMINISTRATIVOField;
        
        private System.Nullable<System.DateTime> pOSESIONFECHAField;
        
        private string pOSESIONNUMEROField;
        
        private char cONTINUIDADField;
        
        private string cONTINUIDADEMPRESAField;
        
        private System.Nullable<System.DateTime> cONTINUIDADFECHAField;
        
        private System.Nullable<System.DateTime> rETIROFECHAField;
        
        private System.Nullable<System.DateTime> rETIROFECHALIQField;
        
        private System.Nullable<decimal> rETIROCODACTOADMINISTRATIVOField;
        
        private System.Nullable<System.DateTime> rETIROFECHAACTOADMINISTRATIVOField;
        
        private string rETIRONUMEROACTOADMINISTRATIVOField;
        
        private System.Nullable<decimal> cODCAUSARETIROField;
        
        private System.DateTime fECHACREACIONField;
        
        private string uSUARIOField;
        
        private System.Nullable<decimal> dETORIGENField;
        
        private System.Nullable<decimal> dETORIGEN2Field;
        
        private System.Nullable<decimal> oRIGENField;
        
        private char rETIROCONFIRMADOField;
        
        private System.Nullable<decimal> cODCONTINUIDADMOTIVOField;
        
        private System.Nullable<decimal> cODEMPRESACONTINUIDADField;
        
        private System.Nullable<decimal> cODEMPRESATRASLADOField;
        
        private char rETIRODESLIGARField;
        
        private System.Nullable<System.DateTime> fECHAMODIFICACIONField;
        
        private System.Nullable<System.DateTime> fECHAMONITOREOField;
        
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
        public decimal NUMVINCULACION {
            get {
                return this.nUMVINCULACIONField;
            }
            set {
                this.nUMVINCULACIONField = value;
                this.RaisePropertyChanged("NUMVINCULACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime FECHAINGRESONOMINA {
            get {
                return this.fECHAINGRESONOMINAField;
            }
            set {
                this.fECHAINGRESONOMINAField = value;
                this.RaisePropertyChanged("FECHAINGRESONOMINA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime FECHAINGRESOEMPRESA {
            get {
                return this.fECHAINGRESOEMPRESAField;
            }
            set {
                this.fECHAINGRESOEMPRESAField = value;
                this.RaisePropertyChanged("FECHAINGRESOEMPRESA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public decimal CODVINCULACIONCATEGORIA {
            get {
                return this.cODVINCULACIONCATEGORIAField;
            }
            set {
                this.cODVINCULACIONCATEGORIAField = value;
                this.RaisePropertyChanged("CODVINCULACIONCATEGORIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public decimal CODVINCULACIONESTADO {
            get {
                return this.cODVINCULACIONESTADOField;
            }
            set {
                this.cODVINCULACIONESTADOField = value;
                this.RaisePropertyChanged("CODVINCULACIONESTADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public decimal CODVACACIONESMETODO {
            get {
                return this.cODVACACIONESMETODOField;
            }
            set {
                this.cODVACACIONESMETODOField = value;
                this.RaisePropertyChanged("CODVACACIONESMETODO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public decimal CODCALENDARIO {
            get {
                return this.cODCALENDARIOField;
            }
            set {
                this.cODCALENDARIOField = value;
                this.RaisePropertyChanged("CODCALENDARIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public System.Nullable<decimal> NOMBRAMIENTOCODACTOADMIN {
            get {
                return this.nOMBRAMIENTOCODACTOADMINField;
            }
            set {
                this.nOMBRAMIENTOCODACTOADMINField = value;
                this.RaisePropertyChanged("NOMBRAMIENTOCODACTOADMIN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public System.Nullable<System.DateTime> NOMBRAMIENTOFECHA {
            get {
                return this.nOMBRAMIENTOFECHAField;
            }
            set {
                this.nOMBRAMIENTOFECHAField = value;
                this.RaisePropertyChanged("NOMBRAMIENTOFECHA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string NOMBRAMIENTONUMERO {
            get {
                return this.nOMBRAMIENTONUMEROField;
            }
            set {
                this.nOMBRAMIENTONUMEROField = value;
                this.RaisePropertyChanged("NOMBRAMIENTONUMERO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<decimal> POSESIONCODACTOADMINISTRATIVO {
            get {
                return this.pOSESIONCODACTOADMINISTRATIVOField;
            }
            set {
                this.pOSESIONCODACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("POSESIONCODACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public System.Nullable<System.DateTime> POSESIONFECHA {
            get {
                return this.pOSESIONFECHAField;
            }
            set {
                this.pOSESIONFECHAField = value;
                this.RaisePropertyChanged("POSESIONFECHA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string POSESIONNUMERO {
            get {
                return this.pOSESIONNUMEROField;
            }
            set {
                this.pOSESIONNUMEROField = value;
                this.RaisePropertyChanged("POSESIONNUMERO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public char CONTINUIDAD {
            get {
                return this.cONTINUIDADField;
            }
            set {
                this.cONTINUIDADField = value;
                this.RaisePropertyChanged("CONTINUIDAD");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string CONTINUIDADEMPRESA {
            get {
                return this.cONTINUIDADEMPRESAField;
            }
            set {
                this.cONTINUIDADEMPRESAField = value;
                this.RaisePropertyChanged("CONTINUIDADEMPRESA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public System.Nullable<System.DateTime> CONTINUIDADFECHA {
            get {
                return this.cONTINUIDADFECHAField;
            }
            set {
                this.cONTINUIDADFECHAField = value;
                this.RaisePropertyChanged("CONTINUIDADFECHA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public System.Nullable<System.DateTime> RETIROFECHA {
            get {
                return this.rETIROFECHAField;
            }
            set {
                this.rETIROFECHAField = value;
                this.RaisePropertyChanged("RETIROFECHA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
        public System.Nullable<System.DateTime> RETIROFECHALIQ {
            get {
                return this.rETIROFECHALIQField;
            }
            set {
                this.rETIROFECHALIQField = value;
                this.RaisePropertyChanged("RETIROFECHALIQ");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
        public System.Nullable<decimal> RETIROCODACTOADMINISTRATIVO {
            get {
                return this.rETIROCODACTOADMINISTRATIVOField;
            }
            set {
                this.rETIROCODACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("RETIROCODACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=20)]
        public System.Nullable<System.DateTime> RETIROFECHAACTOADMINISTRATIVO {
            get {
                return this.rETIROFECHAACTOADMINISTRATIVOField;
            }
            set {
                this.rETIROFECHAACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("RETIROFECHAACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string RETIRONUMEROACTOADMINISTRATIVO {
            get {
                return this.rETIRONUMEROACTOADMINISTRATIVOField;
            }
            set {
                this.rETIRONUMEROACTOADMINISTRATIVOField = value;
                this.RaisePropertyChanged("RETIRONUMEROACTOADMINISTRATIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=22)]
        public System.Nullable<decimal> CODCAUSARETIRO {
            get {
                return this.cODCAUSARETIROField;
            }
            set {
                this.cODCAUSARETIROField = value;
                this.RaisePropertyChanged("CODCAUSARETIRO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public System.DateTime FECHACREACION {
            get {
                return this.fECHACREACIONField;
            }
            set {
                this.fECHACREACIONField = value;
                this.RaisePropertyChanged("FECHACREACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string USUARIO {
            get {
                return this.uSUARIOField;
            }
            set {
                this.uSUARIOField = value;
                this.RaisePropertyChanged("USUARIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=25)]
        public System.Nullable<decimal> DETORIGEN {
            get {
                return this.dETORIGENField;
            }
            set {
                this.dETORIGENField = value;
                this.RaisePropertyChanged("DETORIGEN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public System.Nullable<decimal> DETORIGEN2 {
            get {
                return this.dETORIGEN2Field;
            }
            set {
                this.dETORIGEN2Field = value;
                this.RaisePropertyChanged("DETORIGEN2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=27)]
        public System.Nullable<decimal> ORIGEN {
            get {
                return this.oRIGENField;
            }
            set {
                this.oRIGENField = value;
                this.RaisePropertyChanged("ORIGEN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public char RETIROCONFIRMADO {
            get {
                return this.rETIROCONFIRMADOField;
            }
            set {
                this.rETIROCONFIRMADOField = value;
                this.RaisePropertyChanged("RETIROCONFIRMADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public System.Nullable<decimal> CODCONTINUIDADMOTIVO {
            get {
                return this.cODCONTINUIDADMOTIVOField;
            }
            set {
                this.cODCONTINUIDADMOTIVOField = value;
                this.RaisePropertyChanged("CODCONTINUIDADMOTIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=30)]
        public System.Nullable<decimal> CODEMPRESACONTINUIDAD {
            get {
                return this.cODEMPRESACONTINUIDADField;
            }
            set {
                this.cODEMPRESACONTINUIDADField = value;
                this.RaisePropertyChanged("CODEMPRESACONTINUIDAD");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=31)]
        public System.Nullable<decimal> CODEMPRESATRASLADO {
            get {
                return this.cODEMPRESATRASLADOField;
            }
            set {
                this.cODEMPRESATRASLADOField = value;
                this.RaisePropertyChanged("CODEMPRESATRASLADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public char RETIRODESLIGAR {
            get {
                return this.rETIRODESLIGARField;
            }
            set {
                this.rETIRODESLIGARField = value;
                this.RaisePropertyChanged("RETIRODESLIGAR");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=33)]
        public System.Nullable<System.DateTime> FECHAMODIFICACION {
            get {
                return this.fECHAMODIFICACIONField;
            }
            set {
                this.fECHAMODIFICACIONField = value;
                this.RaisePropertyChanged("FECHAMODIFICACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=34)]
        public System.Nullable<System.DateTime> FECHAMONITOREO {
            get {
                return this.fECHAMONITOREOField;
            }
            set {
                this.fECHAMONITOREOField = value;
                this.RaisePropertyChanged("FECHAMONITOREO");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class EscalafonHistoria_MGE : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODEMPLEADOField;
        
        private string gRADOField;
        
        private System.Nullable<decimal> cONSECUTIVOField;
        
        private System.Nullable<decimal> cODENTEEVALUADORField;
        
        private string nUMRESOLUCIONField;
        
        private System.Nullable<System.DateTime> fECHARESOLUCIONField;
        
        private System.Nullable<decimal> cREDITOSREMANENTESField;
        
        private string oRIGENField;
        
        private string dETORIGENField;
        
        private string oBSField;
        
        private System.Nullable<System.DateTime> fECHAINIField;
        
        private System.Nullable<System.DateTime> fECHAFINField;
        
        private System.DateTime fECHACREACIONField;
        
        private string cODGRADOANTERIORField;
        
        private System.Nullable<System.DateTime> fECHARADICACIONField;
        
        private System.Nullable<System.DateTime> fECHACUMPLIOREQUISITOSField;
        
        private System.Nullable<System.DateTime> fECHAINICIALRETROACTIVOField;
        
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
        public string GRADO {
            get {
                return this.gRADOField;
            }
            set {
                this.gRADOField = value;
                this.RaisePropertyChanged("GRADO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<decimal> CONSECUTIVO {
            get {
                return this.cONSECUTIVOField;
            }
            set {
                this.cONSECUTIVOField = value;
                this.RaisePropertyChanged("CONSECUTIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<decimal> CODENTEEVALUADOR {
            get {
                return this.cODENTEEVALUADORField;
            }
            set {
                this.cODENTEEVALUADORField = value;
                this.RaisePropertyChanged("CODENTEEVALUADOR");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string NUMRESOLUCION {
            get {
                return this.nUMRESOLUCIONField;
            }
            set {
                this.nUMRESOLUCIONField = value;
                this.RaisePropertyChanged("NUMRESOLUCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public System.Nullable<System.DateTime> FECHARESOLUCION {
            get {
                return this.fECHARESOLUCIONField;
            }
            set {
                this.fECHARESOLUCIONField = value;
                this.RaisePropertyChanged("FECHARESOLUCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public System.Nullable<decimal> CREDITOSREMANENTES {
            get {
                return this.cREDITOSREMANENTESField;
            }
            set {
                this.cREDITOSREMANENTESField = value;
                this.RaisePropertyChanged("CREDITOSREMANENTES");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string ORIGEN {
            get {
                return this.oRIGENField;
            }
            set {
                this.oRIGENField = value;
                this.RaisePropertyChanged("ORIGEN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string DETORIGEN {
            get {
                return this.dETORIGENField;
            }
            set {
                this.dETORIGENField = value;
                this.RaisePropertyChanged("DETORIGEN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string OBS {
            get {
                return this.oBSField;
            }
            set {
                this.oBSField = value;
                this.RaisePropertyChanged("OBS");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public System.Nullable<System.DateTime> FECHAINI {
            get {
                return this.fECHAINIField;
            }
            set {
                this.fECHAINIField = value;
                this.RaisePropertyChanged("FECHAINI");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<System.DateTime> FECHAFIN {
            get {
                return this.fECHAFINField;
            }
            set {
                this.fECHAFINField = value;
                this.RaisePropertyChanged("FECHAFIN");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public System.DateTime FECHACREACION {
            get {
                return this.fECHACREACIONField;
            }
            set {
                this.fECHACREACIONField = value;
                this.RaisePropertyChanged("FECHACREACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string CODGRADOANTERIOR {
            get {
                return this.cODGRADOANTERIORField;
            }
            set {
                this.cODGRADOANTERIORField = value;
                this.RaisePropertyChanged("CODGRADOANTERIOR");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=14)]
        public System.Nullable<System.DateTime> FECHARADICACION {
            get {
                return this.fECHARADICACIONField;
            }
            set {
                this.fECHARADICACIONField = value;
                this.RaisePropertyChanged("FECHARADICACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public System.Nullable<System.DateTime> FECHACUMPLIOREQUISITOS {
            get {
                return this.fECHACUMPLIOREQUISITOSField;
            }
            set {
                this.fECHACUMPLIOREQUISITOSField = value;
                this.RaisePropertyChanged("FECHACUMPLIOREQUISITOS");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public System.Nullable<System.DateTime> FECHAINICIALRETROACTIVO {
            get {
                return this.fECHAINICIALRETROACTIVOField;
            }
            set {
                this.fECHAINICIALRETROACTIVOField = value;
                this.RaisePropertyChanged("FECHAINICIALRETROACTIVO");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Docente_MPP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal nUMVINCULACIONField;
        
        private System.Nullable<decimal> cESANTIASPAGADASField;
        
        private string cONPASIVOField;
        
        private System.Nullable<decimal> rEGIMENPENSIONESField;
        
        private System.Nullable<decimal> cODREGIMENPENSIONField;
        
        private System.Nullable<decimal> cODREGIMENCESANTIAField;
        
        private System.Nullable<decimal> cODSITUADOFISCALField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal NUMVINCULACION {
            get {
                return this.nUMVINCULACIONField;
            }
            set {
                this.nUMVINCULACIONField = value;
                this.RaisePropertyChanged("NUMVINCULACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<decimal> CESANTIASPAGADAS {
            get {
                return this.cESANTIASPAGADASField;
            }
            set {
                this.cESANTIASPAGADASField = value;
                this.RaisePropertyChanged("CESANTIASPAGADAS");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string CONPASIVO {
            get {
                return this.cONPASIVOField;
            }
            set {
                this.cONPASIVOField = value;
                this.RaisePropertyChanged("CONPASIVO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<decimal> REGIMENPENSIONES {
            get {
                return this.rEGIMENPENSIONESField;
            }
            set {
                this.rEGIMENPENSIONESField = value;
                this.RaisePropertyChanged("REGIMENPENSIONES");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<decimal> CODREGIMENPENSION {
            get {
                return this.cODREGIMENPENSIONField;
            }
            set {
                this.cODREGIMENPENSIONField = value;
                this.RaisePropertyChanged("CODREGIMENPENSION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public System.Nullable<decimal> CODREGIMENCESANTIA {
            get {
                return this.cODREGIMENCESANTIAField;
            }
            set {
                this.cODREGIMENCESANTIAField = value;
                this.RaisePropertyChanged("CODREGIMENCESANTIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public System.Nullable<decimal> CODSITUADOFISCAL {
            get {
                return this.cODSITUADOFISCALField;
            }
            set {
                this.cODSITUADOFISCALField = value;
                this.RaisePropertyChanged("CODSITUADOFISCAL");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Familiar_MPP : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal cODEMPLEADOField;
        
        private decimal cONSECUTIVOField;
        
        private string nUMDOCField;
        
        private decimal cODTIPODOCUMENTOField;
        
        private string nOMBREField;
        
        private System.DateTime fECHANACIMIENTOField;
        
        private string sUBSIDIOField;
        
        private string dEPENDENCIAField;
        
        private decimal cODPARENTESCOField;
        
        private decimal cODCIUDADNACIMIENTOField;
        
        private string tELEFONOField;
        
        private string dIRECCIONField;
        
        private string gRUPOSANGUINEOField;
        
        private decimal cODCIUDADRESIDENCIAField;
        
        private string eMAILField;
        
        private string nOMBRE1Field;
        
        private string nOMBRE2Field;
        
        private string aPELLIDO1Field;
        
        private string aPELLIDO2Field;
        
        private string cODCONCEPTOUPCField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string NUMDOC {
            get {
                return this.nUMDOCField;
            }
            set {
                this.nUMDOCField = value;
                this.RaisePropertyChanged("NUMDOC");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal CODTIPODOCUMENTO {
            get {
                return this.cODTIPODOCUMENTOField;
            }
            set {
                this.cODTIPODOCUMENTOField = value;
                this.RaisePropertyChanged("CODTIPODOCUMENTO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string NOMBRE {
            get {
                return this.nOMBREField;
            }
            set {
                this.nOMBREField = value;
                this.RaisePropertyChanged("NOMBRE");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.DateTime FECHANACIMIENTO {
            get {
                return this.fECHANACIMIENTOField;
            }
            set {
                this.fECHANACIMIENTOField = value;
                this.RaisePropertyChanged("FECHANACIMIENTO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string SUBSIDIO {
            get {
                return this.sUBSIDIOField;
            }
            set {
                this.sUBSIDIOField = value;
                this.RaisePropertyChanged("SUBSIDIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string DEPENDENCIA {
            get {
                return this.dEPENDENCIAField;
            }
            set {
                this.dEPENDENCIAField = value;
                this.RaisePropertyChanged("DEPENDENCIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public decimal CODPARENTESCO {
            get {
                return this.cODPARENTESCOField;
            }
            set {
                this.cODPARENTESCOField = value;
                this.RaisePropertyChanged("CODPARENTESCO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public decimal CODCIUDADNACIMIENTO {
            get {
                return this.cODCIUDADNACIMIENTOField;
            }
            set {
                this.cODCIUDADNACIMIENTOField = value;
                this.RaisePropertyChanged("CODCIUDADNACIMIENTO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string TELEFONO {
            get {
                return this.tELEFONOField;
            }
            set {
                this.tELEFONOField = value;
                this.RaisePropertyChanged("TELEFONO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string DIRECCION {
            get {
                return this.dIRECCIONField;
            }
            set {
                this.dIRECCIONField = value;
                this.RaisePropertyChanged("DIRECCION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string GRUPOSANGUINEO {
            get {
                return this.gRUPOSANGUINEOField;
            }
            set {
                this.gRUPOSANGUINEOField = value;
                this.RaisePropertyChanged("GRUPOSANGUINEO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public decimal CODCIUDADRESIDENCIA {
            get {
                return this.cODCIUDADRESIDENCIAField;
            }
            set {
                this.cODCIUDADRESIDENCIAField = value;
                this.RaisePropertyChanged("CODCIUDADRESIDENCIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string EMAIL {
            get {
                return this.eMAILField;
            }
            set {
                this.eMAILField = value;
                this.RaisePropertyChanged("EMAIL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string NOMBRE1 {
            get {
                return this.nOMBRE1Field;
            }
            set {
                this.nOMBRE1Field = value;
                this.RaisePropertyChanged("NOMBRE1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string NOMBRE2 {
            get {
                return this.nOMBRE2Field;
            }
            set {
                this.nOMBRE2Field = value;
                this.RaisePropertyChanged("NOMBRE2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string APELLIDO1 {
            get {
                return this.aPELLIDO1Field;
            }
            set {
                this.aPELLIDO1Field = value;
                this.RaisePropertyChanged("APELLIDO1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string APELLIDO2 {
            get {
                return this.aPELLIDO2Field;
            }
            set {
                this.aPELLIDO2Field = value;
                this.RaisePropertyChanged("APELLIDO2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string CODCONCEPTOUPC {
            get {
                return this.cODCONCEPTOUPCField;
            }
            set {
                this.cODCONCEPTOUPCField = value;
                this.RaisePropertyChanged("CODCONCEPTOUPC");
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
