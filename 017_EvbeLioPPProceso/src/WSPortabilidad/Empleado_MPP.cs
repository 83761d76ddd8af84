namespace EvbeLio.PP.Proceso.WSPortabilidad
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class Empleado_MPP : object, System.ComponentModel.INotifyPropertyChanged
    {

        private decimal cODEMPLEADOField;

        private string nOMBRE1Field;

        private string nOMBRE2Field;

        private string aPELLIDO1Field;

        private string aPELLIDO2Field;

        private decimal cODPROFESIONField;

        private string dIRECCIONField;

        private string tELEFONOField;

        private string sEXOField;

        private string lIBRETAField;

        private string dISTRITOField;

        private decimal cODESTADOCIVILField;

        private string nUMDOCUMENTOField;

        private decimal cODESTADOEMPLEADOField;

        private System.DateTime fECHANACIMIENTOField;

        private decimal cODCIUDADNACIMIENTOField;

        private decimal cODTIPODOCUMENTOField;

        private string lIBRETACLASEField;

        private decimal cODCIUDADRESIDENCIAField;

        private string gRUPOSANGUINEOField;

        private decimal cODCIUDADEXPEDICIONField;

        private System.Nullable<decimal> cODACCESOGRUPOField;

        private System.Nullable<System.DateTime> fECHACAMBIOField;

        private System.DateTime fECHAINSERCIONField;

        private decimal cODPAISNACIONALIDADField;

        private string eMAILField;

        private System.Nullable<decimal> cODNIVELEDUCACIONField;

        private decimal cODETNIAField;

        private string cLAVEField;

        private string aCTIVOField;

        private string cAMBIARField;

        private string uSUARIOLDAPField;

        private string cODALTERNOField;

        private string mOVILField;

        private string hABILITADOPARALIBRANZAField;

        private System.Nullable<System.DateTime> fECHAAUTORIZACIONLIBRANZAField;

        private System.Nullable<System.DateTime> fECHAEXPDOCUMENTOField;

        private System.Nullable<decimal> cODDIRECCIONField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public decimal CODEMPLEADO
        {
            get
            {
                return this.cODEMPLEADOField;
            }
            set
            {
                this.cODEMPLEADOField = value;
                this.RaisePropertyChanged("CODEMPLEADO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string NOMBRE1
        {
            get
            {
                return this.nOMBRE1Field;
            }
            set
            {
                this.nOMBRE1Field = value;
                this.RaisePropertyChanged("NOMBRE1");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string NOMBRE2
        {
            get
            {
                return this.nOMBRE2Field;
            }
            set
            {
                this.nOMBRE2Field = value;
                this.RaisePropertyChanged("NOMBRE2");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string APELLIDO1
        {
            get
            {
                return this.aPELLIDO1Field;
            }
            set
            {
                this.aPELLIDO1Field = value;
                this.RaisePropertyChanged("APELLIDO1");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public string APELLIDO2
        {
            get
            {
                return this.aPELLIDO2Field;
            }
            set
            {
                this.aPELLIDO2Field = value;
                this.RaisePropertyChanged("APELLIDO2");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public decimal CODPROFESION
        {
            get
            {
                return this.cODPROFESIONField;
            }
            set
            {
                this.cODPROFESIONField = value;
                this.RaisePropertyChanged("CODPROFESION");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public string DIRECCION
        {
            get
            {
                return this.dIRECCIONField;
            }
            set
            {
                this.dIRECCIONField = value;
                this.RaisePropertyChanged("DIRECCION");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public string TELEFONO
        {
            get
            {
                return this.tELEFONOField;
            }
            set
            {
                this.tELEFONOField = value;
                this.RaisePropertyChanged("TELEFONO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 8)]
        public string SEXO
        {
            get
            {
                return this.sEXOField;
            }
            set
            {
                this.sEXOField = value;
                this.RaisePropertyChanged("SEXO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public string LIBRETA
        {
            get
            {
                return this.lIBRETAField;
            }
            set
            {
                this.lIBRETAField = value;
                this.RaisePropertyChanged("LIBRETA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 10)]
        public string DISTRITO
        {
            get
            {
                return this.dISTRITOField;
            }
            set
            {
                this.dISTRITOField = value;
                this.RaisePropertyChanged("DISTRITO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 11)]
        public decimal CODESTADOCIVIL
        {
            get
            {
                return this.cODESTADOCIVILField;
            }
            set
            {
                this.cODESTADOCIVILField = value;
                this.RaisePropertyChanged("CODESTADOCIVIL");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 12)]
        public string NUMDOCUMENTO
        {
            get
            {
                return this.nUMDOCUMENTOField;
            }
            set
            {
                this.nUMDOCUMENTOField = value;
                this.RaisePropertyChanged("NUMDOCUMENTO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 13)]
        public decimal CODESTADOEMPLEADO
        {
            get
            {
                return this.cODESTADOEMPLEADOField;
            }
            set
            {
                this.cODESTADOEMPLEADOField = value;
                this.RaisePropertyChanged("CODESTADOEMPLEADO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 14)]
        public System.DateTime FECHANACIMIENTO
        {
            get
            {
                return this.fECHANACIMIENTOField;
            }
            set
            {
                this.fECHANACIMIENTOField = value;
                this.RaisePropertyChanged("FECHANACIMIENTO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 15)]
        public decimal CODCIUDADNACIMIENTO
        {
            get
            {
                return this.cODCIUDADNACIMIENTOField;
            }
            set
            {
                this.cODCIUDADNACIMIENTOField = value;
                this.RaisePropertyChanged("CODCIUDADNACIMIENTO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 16)]
        public decimal CODTIPODOCUMENTO
        {
            get
            {
                return this.cODTIPODOCUMENTOField;
            }
            set
            {
                this.cODTIPODOCUMENTOField = value;
                this.RaisePropertyChanged("CODTIPODOCUMENTO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 17)]
        public string LIBRETACLASE
        {
            get
            {
                return this.lIBRETACLASEField;
            }
            set
            {
                this.lIBRETACLASEField = value;
                this.RaisePropertyChanged("LIBRETACLASE");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 18)]
        public decimal CODCIUDADRESIDENCIA
        {
            get
            {
                return this.cODCIUDADRESIDENCIAField;
            }
            set
            {
                this.cODCIUDADRESIDENCIAField = value;
                this.RaisePropertyChanged("CODCIUDADRESIDENCIA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 19)]
        public string GRUPOSANGUINEO
        {
            get
            {
                return this.gRUPOSANGUINEOField;
            }
            set
            {
                this.gRUPOSANGUINEOField = value;
                this.RaisePropertyChanged("GRUPOSANGUINEO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 20)]
        public decimal CODCIUDADEXPEDICION
        {
            get
            {
                return this.cODCIUDADEXPEDICIONField;
            }
            set
            {
                this.cODCIUDADEXPEDICIONField = value;
                this.RaisePropertyChanged("CODCIUDADEXPEDICION");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 21)]
        public System.Nullable<decimal> CODACCESOGRUPO
        {
            get
            {
                return this.cODACCESOGRUPOField;
            }
            set
            {
                this.cODACCESOGRUPOField = value;
                this.RaisePropertyChanged("CODACCESOGRUPO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 22)]
        public System.Nullable<System.DateTime> FECHACAMBIO
        {
            get
            {
                return this.fECHACAMBIOField;
            }
            set
            {
                this.fECHACAMBIOField = value;
                this.RaisePropertyChanged("FECHACAMBIO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 23)]
        public System.DateTime FECHAINSERCION
        {
            get
            {
                return this.fECHAINSERCIONField;
            }
            set
            {
                this.fECHAINSERCIONField = value;
                this.RaisePropertyChanged("FECHAINSERCION");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 24)]
        public decimal CODPAISNACIONALIDAD
        {
            get
            {
                return this.cODPAISNACIONALIDADField;
            }
            set
            {
                this.cODPAISNACIONALIDADField = value;
                this.RaisePropertyChanged("CODPAISNACIONALIDAD");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 25)]
        public string EMAIL
        {
            get
            {
                return this.eMAILField;
            }
            set
            {
                this.eMAILField = value;
                this.RaisePropertyChanged("EMAIL");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 26)]
        public System.Nullable<decimal> CODNIVELEDUCACION
        {
            get
            {
                return this.cODNIVELEDUCACIONField;
            }
            set
            {
                this.cODNIVELEDUCACIONField = value;
                this.RaisePropertyChanged("CODNIVELEDUCACION");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 27)]
        public decimal CODETNIA
        {
            get
            {
                return this.cODETNIAField;
            }
            set
            {
                this.cODETNIAField = value;
                this.RaisePropertyChanged("CODETNIA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 28)]
        public string CLAVE
        {
            get
            {
                return this.cLAVEField;
            }
            set
            {
                this.cLAVEField = value;
                this.RaisePropertyChanged("CLAVE");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 29)]
        public string ACTIVO
        {
            get
            {
                return this.aCTIVOField;
            }
            set
            {
                this.aCTIVOField = value;
                this.RaisePropertyChanged("ACTIVO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 30)]
        public string CAMBIAR
        {
            get
            {
                return this.cAMBIARField;
            }
            set
            {
                this.cAMBIARField = value;
                this.RaisePropertyChanged("CAMBIAR");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 31)]
        public string USUARIOLDAP
        {
            get
            {
                return this.uSUARIOLDAPField;
            }
            set
            {
                this.uSUARIOLDAPField = value;
                this.RaisePropertyChanged("USUARIOLDAP");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 32)]
        public string CODALTERNO
        {
            get
            {
                return this.cODALTERNOField;
            }
            set
            {
                this.cODALTERNOField = value;
                this.RaisePropertyChanged("CODALTERNO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 33)]
        public string MOVIL
        {
            get
            {
                return this.mOVILField;
            }
            set
            {
                this.mOVILField = value;
                this.RaisePropertyChanged("MOVIL");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 34)]
        public string HABILITADOPARALIBRANZA
        {
            get
            {
                return this.hABILITADOPARALIBRANZAField;
            }
            set
            {
                this.hABILITADOPARALIBRANZAField = value;
                this.RaisePropertyChanged("HABILITADOPARALIBRANZA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 35)]
        public System.Nullable<System.DateTime> FECHAAUTORIZACIONLIBRANZA
        {
            get
            {
                return this.fECHAAUTORIZACIONLIBRANZAField;
            }
            set
            {
                this.fECHAAUTORIZACIONLIBRANZAField = value;
                this.RaisePropertyChanged("FECHAAUTORIZACIONLIBRANZA");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 36)]
        public System.Nullable<System.DateTime> FECHAEXPDOCUMENTO
        {
            get
            {
                return this.fECHAEXPDOCUMENTOField;
            }
            set
            {
                this.fECHAEXPDOCUMENTOField = value;
                this.RaisePropertyChanged("FECHAEXPDOCUMENTO");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 37)]
        public System.Nullable<decimal> CODDIRECCION
        {
            get
            {
                return this.cODDIRECCIONField;
            }
            set
            {
                this.cODDIRECCIONField = value;
                this.RaisePropertyChanged("CODDIRECCION");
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
}
