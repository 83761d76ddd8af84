namespace EvbeLio.PP.Proceso.CetilService {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class DatosBasicosCertificacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string numeroCertificacionField;
        
        private string numeroSolicitudField;
        
        private string estadoSolicitudField;
        
        private TipoInformacionReportada tipoInformacionField;
        
        private long numNITEmpleadorField;
        
        private int numCodigoSeccionalField;
        
        private string nomEmpleadorField;
        
        private long numNITEntidadqueCertificaField;
        
        private int numCodigoSeccionalCField;
        
        private string nomEntidadqueCertificaField;
        
        private string direccionEntidadqueCertificaField;
        
        private string telefonoEntidadqueCertificaField;
        
        private DepartamentoUbicacion departamentoEntidadqueCertificaField;
        
        private MunicipioUbicacion municipioEntidadqueCertificaField;
        
        private System.Nullable<System.DateTime> fechaCertificacionField;
        
        private System.DateTime fechaVigenciaSGPEmpleadorField;
        
        private TipoIdentificacionAfiliado tipoIdentificacionPersonaField;
        
        private string numeroIdentificacionPersonaField;
        
        private NombrePersona nombrePersonaField;
        
        private string generoField;
        
        private System.Nullable<System.DateTime> fechaNacimientoField;
        
        private bool fechaNacimientoFieldSpecified;
        
        private TipoIdentificacionAfiliado tipoIdentificacionAlternoPersonaField;
        
        private string numeroIdentificacionAlternoPersonaField;
        
        private NombrePersona nombreAlternoPersonaField;
        
        private TipoCertificacionLaboral tipoCertificacionField;
        
        private string unidadIngresoField;
        
        private string gradoField;
        
        private TipoFuerzaMilitar fuerzaMilitarField;
        
        private TipoFuncionario funcionarioField;
        
        private string numeroJuzgadoField;
        
        private string municipioField;
        
        private string indFuncionarioPlantaField;
        
        private string indSenadorField;
        
        private System.Nullable<int> seccionalLaboroField;
        
        private bool seccionalLaboroFieldSpecified;
        
        private System.Nullable<System.DateTime> fechaBaseField;
        
        private bool fechaBaseFieldSpecified;
        
        private ValorMonetario salarioBaseField;
        
        private InformacionFuncionario[] funcionarioFirmaField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public string numeroCertificacion {
            get {
                return this.numeroCertificacionField;
            }
            set {
                this.numeroCertificacionField = value;
                this.RaisePropertyChanged("numeroCertificacion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string numeroSolicitud {
            get {
                return this.numeroSolicitudField;
            }
            set {
                this.numeroSolicitudField = value;
                this.RaisePropertyChanged("numeroSolicitud");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string estadoSolicitud {
            get {
                return this.estadoSolicitudField;
            }
            set {
                this.estadoSolicitudField = value;
                this.RaisePropertyChanged("estadoSolicitud");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public TipoInformacionReportada tipoInformacion {
            get {
                return this.tipoInformacionField;
            }
            set {
                this.tipoInformacionField = value;
                this.RaisePropertyChanged("tipoInformacion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long numNITEmpleador {
            get {
                return this.numNITEmpleadorField;
            }
            set {
                this.numNITEmpleadorField = value;
                this.RaisePropertyChanged("numNITEmpleador");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int numCodigoSeccional {
            get {
                return this.numCodigoSeccionalField;
            }
            set {
                this.numCodigoSeccionalField = value;
                this.RaisePropertyChanged("numCodigoSeccional");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string nomEmpleador {
            get {
                return this.nomEmpleadorField;
            }
            set {
                this.nomEmpleadorField = value;
                this.RaisePropertyChanged("nomEmpleador");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public long numNITEntidadqueCertifica {
            get {
                return this.numNITEntidadqueCertificaField;
            }
            set {
                this.numNITEntidadqueCertificaField = value;
                this.RaisePropertyChanged("numNITEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int numCodigoSeccionalC {
            get {
                return this.numCodigoSeccionalCField;
            }
            set {
                this.numCodigoSeccionalCField = value;
                this.RaisePropertyChanged("numCodigoSeccionalC");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string nomEntidadqueCertifica {
            get {
                return this.nomEntidadqueCertificaField;
            }
            set {
                this.nomEntidadqueCertificaField = value;
                this.RaisePropertyChanged("nomEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string direccionEntidadqueCertifica {
            get {
                return this.direccionEntidadqueCertificaField;
            }
            set {
                this.direccionEntidadqueCertificaField = value;
                this.RaisePropertyChanged("direccionEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string telefonoEntidadqueCertifica {
            get {
                return this.telefonoEntidadqueCertificaField;
            }
            set {
                this.telefonoEntidadqueCertificaField = value;
                this.RaisePropertyChanged("telefonoEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public DepartamentoUbicacion departamentoEntidadqueCertifica {
            get {
                return this.departamentoEntidadqueCertificaField;
            }
            set {
                this.departamentoEntidadqueCertificaField = value;
                this.RaisePropertyChanged("departamentoEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public MunicipioUbicacion municipioEntidadqueCertifica {
            get {
                return this.municipioEntidadqueCertificaField;
            }
            set {
                this.municipioEntidadqueCertificaField = value;
                this.RaisePropertyChanged("municipioEntidadqueCertifica");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=14)]
        public System.Nullable<System.DateTime> fechaCertificacion {
            get {
                return this.fechaCertificacionField;
            }
            set {
                this.fechaCertificacionField = value;
                this.RaisePropertyChanged("fechaCertificacion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=15)]
        public System.DateTime fechaVigenciaSGPEmpleador {
            get {
                return this.fechaVigenciaSGPEmpleadorField;
            }
            set {
                this.fechaVigenciaSGPEmpleadorField = value;
                this.RaisePropertyChanged("fechaVigenciaSGPEmpleador");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public TipoIdentificacionAfiliado tipoIdentificacionPersona {
            get {
                return this.tipoIdentificacionPersonaField;
            }
            set {
                this.tipoIdentificacionPersonaField = value;
                this.RaisePropertyChanged("tipoIdentificacionPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string numeroIdentificacionPersona {
            get {
                return this.numeroIdentificacionPersonaField;
            }
            set {
                this.numeroIdentificacionPersonaField = value;
                this.RaisePropertyChanged("numeroIdentificacionPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public NombrePersona nombrePersona {
            get {
                return this.nombrePersonaField;
            }
            set {
                this.nombrePersonaField = value;
                this.RaisePropertyChanged("nombrePersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string genero {
            get {
                return this.generoField;
            }
            set {
                this.generoField = value;
                this.RaisePropertyChanged("genero");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=20)]
        public System.Nullable<System.DateTime> fechaNacimiento {
            get {
                return this.fechaNacimientoField;
            }
            set {
                this.fechaNacimientoField = value;
                this.RaisePropertyChanged("fechaNacimiento");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fechaNacimientoSpecified {
            get {
                return this.fechaNacimientoFieldSpecified;
            }
            set {
                this.fechaNacimientoFieldSpecified = value;
                this.RaisePropertyChanged("fechaNacimientoSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=21)]
        public TipoIdentificacionAfiliado tipoIdentificacionAlternoPersona {
            get {
                return this.tipoIdentificacionAlternoPersonaField;
            }
            set {
                this.tipoIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("tipoIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=22)]
        public string numeroIdentificacionAlternoPersona {
            get {
                return this.numeroIdentificacionAlternoPersonaField;
            }
            set {
                this.numeroIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("numeroIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=23)]
        public NombrePersona nombreAlternoPersona {
            get {
                return this.nombreAlternoPersonaField;
            }
            set {
                this.nombreAlternoPersonaField = value;
                this.RaisePropertyChanged("nombreAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public TipoCertificacionLaboral tipoCertificacion {
            get {
                return this.tipoCertificacionField;
            }
            set {
                this.tipoCertificacionField = value;
                this.RaisePropertyChanged("tipoCertificacion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=25)]
        public string unidadIngreso {
            get {
                return this.unidadIngresoField;
            }
            set {
                this.unidadIngresoField = value;
                this.RaisePropertyChanged("unidadIngreso");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public string grado {
            get {
                return this.gradoField;
            }
            set {
                this.gradoField = value;
                this.RaisePropertyChanged("grado");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=27)]
        public TipoFuerzaMilitar fuerzaMilitar {
            get {
                return this.fuerzaMilitarField;
            }
            set {
                this.fuerzaMilitarField = value;
                this.RaisePropertyChanged("fuerzaMilitar");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=28)]
        public TipoFuncionario funcionario {
            get {
                return this.funcionarioField;
            }
            set {
                this.funcionarioField = value;
                this.RaisePropertyChanged("funcionario");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public string numeroJuzgado {
            get {
                return this.numeroJuzgadoField;
            }
            set {
                this.numeroJuzgadoField = value;
                this.RaisePropertyChanged("numeroJuzgado");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=30)]
        public string municipio {
            get {
                return this.municipioField;
            }
            set {
                this.municipioField = value;
                this.RaisePropertyChanged("municipio");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=31)]
        public string indFuncionarioPlanta {
            get {
                return this.indFuncionarioPlantaField;
            }
            set {
                this.indFuncionarioPlantaField = value;
                this.RaisePropertyChanged("indFuncionarioPlanta");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=32)]
        public string indSenador {
            get {
                return this.indSenadorField;
            }
            set {
                this.indSenadorField = value;
                this.RaisePropertyChanged("indSenador");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=33)]
        public System.Nullable<int> seccionalLaboro {
            get {
                return this.seccionalLaboroField;
            }
            set {
                this.seccionalLaboroField = value;
                this.RaisePropertyChanged("seccionalLaboro");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool seccionalLaboroSpecified {
            get {
                return this.seccionalLaboroFieldSpecified;
            }
            set {
                this.seccionalLaboroFieldSpecified = value;
                this.RaisePropertyChanged("seccionalLaboroSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=34)]
        public System.Nullable<System.DateTime> fechaBase {
            get {
                return this.fechaBaseField;
            }
            set {
                this.fechaBaseField = value;
                this.RaisePropertyChanged("fechaBase");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fechaBaseSpecified {
            get {
                return this.fechaBaseFieldSpecified;
            }
            set {
                this.fechaBaseFieldSpecified = value;
                this.RaisePropertyChanged("fechaBaseSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=35)]
        public ValorMonetario salarioBase {
            get {
                return this.salarioBaseField;
            }
            set {
                this.salarioBaseField = value;
                this.RaisePropertyChanged("salarioBase");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("funcionarioFirma", IsNullable=true, Order=36)]
        public InformacionFuncionario[] funcionarioFirma {
            get {
                return this.funcionarioFirmaField;
            }
            set {
                this.funcionarioFirmaField = value;
                this.RaisePropertyChanged("funcionarioFirma");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/InformacionCertificacionLaboral")]
    public class InformacionCertificacionLaboral : object, System.ComponentModel.INotifyPropertyChanged {
        
        private DatosBasicosCertificacion datosBasicosField;
        
        private InformacionVinculacion[] vinculacionesField;
        
        private InformacionFactoresSalariales[] factoresSalarialesField;
        
        private string observacionesGeneralesField;
        
        private observacionAnual[] observacionesAnualesField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DatosBasicosCertificacion datosBasicos {
            get {
                return this.datosBasicosField;
            }
            set {
                this.datosBasicosField = value;
                this.RaisePropertyChanged("datosBasicos");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("vinculaciones", IsNullable=true, Order=1)]
        public InformacionVinculacion[] vinculaciones {
            get {
                return this.vinculacionesField;
            }
            set {
                this.vinculacionesField = value;
                this.RaisePropertyChanged("vinculaciones");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("factoresSalariales", IsNullable=true, Order=2)]
        public InformacionFactoresSalariales[] factoresSalariales {
            get {
                return this.factoresSalarialesField;
            }
            set {
                this.factoresSalarialesField = value;
                this.RaisePropertyChanged("factoresSalariales");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string observacionesGenerales {
            get {
                return this.observacionesGeneralesField;
            }
            set {
                this.observacionesGeneralesField = value;
                this.RaisePropertyChanged("observacionesGenerales");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("observacionesAnuales", IsNullable=true, Order=4)]
        public observacionAnual[] observacionesAnuales {
            get {
                return this.observacionesAnualesField;
            }
            set {
                this.observacionesAnualesField = value;
                this.RaisePropertyChanged("observacionesAnuales");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaConHistoriaLaboral")]
    public class SalidaConHistoriaLaboral : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CodTransaccionOficinaBonos codTransaccionOficinaBonosField;
        
        private InformacionCertificacionLaboral[] historiaLaboralField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodTransaccionOficinaBonos codTransaccionOficinaBonos {
            get {
                return this.codTransaccionOficinaBonosField;
            }
            set {
                this.codTransaccionOficinaBonosField = value;
                this.RaisePropertyChanged("codTransaccionOficinaBonos");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("historiaLaboral", IsNullable=true, Order=1)]
        public InformacionCertificacionLaboral[] historiaLaboral {
            get {
                return this.historiaLaboralField;
            }
            set {
                this.historiaLaboralField = value;
                this.RaisePropertyChanged("historiaLaboral");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaConHistoriaLaboral")]
    public class EntradaConHistoriaLaboral : object, System.ComponentModel.INotifyPropertyChanged {
        
        private TipoIdentificacionAfiliado tipoIdentificacionPersonaField;
        
        private string numeroIdentificacionPersonaField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TipoIdentificacionAfiliado tipoIdentificacionPersona {
            get {
                return this.tipoIdentificacionPersonaField;
            }
            set {
                this.tipoIdentificacionPersonaField = value;
                this.RaisePropertyChanged("tipoIdentificacionPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string numeroIdentificacionPersona {
            get {
                return this.numeroIdentificacionPersonaField;
            }
            set {
                this.numeroIdentificacionPersonaField = value;
                this.RaisePropertyChanged("numeroIdentificacionPersona");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaConEstadoSol")]
    public class EstadoSolicitudCetil : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Nullable<int> estadoSolicitudCetilField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<int> estadoSolicitudCetil {
            get {
                return this.estadoSolicitudCetilField;
            }
            set {
                this.estadoSolicitudCetilField = value;
                this.RaisePropertyChanged("estadoSolicitudCetil");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaConEstadoSol")]
    public class SalidaConEstadoSol : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CodTransaccionOficinaBonos codTransaccionOficinaBonosField;
        
        private EstadoSolicitudCetil estadoSolicitudField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodTransaccionOficinaBonos codTransaccionOficinaBonos {
            get {
                return this.codTransaccionOficinaBonosField;
            }
            set {
                this.codTransaccionOficinaBonosField = value;
                this.RaisePropertyChanged("codTransaccionOficinaBonos");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public EstadoSolicitudCetil estadoSolicitud {
            get {
                return this.estadoSolicitudField;
            }
            set {
                this.estadoSolicitudField = value;
                this.RaisePropertyChanged("estadoSolicitud");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaConEstadoSol")]
    public class EntradaConEstadoSol : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long numeroSolicitudField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long numeroSolicitud {
            get {
                return this.numeroSolicitudField;
            }
            set {
                this.numeroSolicitudField = value;
                this.RaisePropertyChanged("numeroSolicitud");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaSolCorreccionPorCertificacion")]
    public class EntradaSolCorreccionPorCertificacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string numeroCertificacionField;
        
        private string motivoCorreccionField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public string numeroCertificacion {
            get {
                return this.numeroCertificacionField;
            }
            set {
                this.numeroCertificacionField = value;
                this.RaisePropertyChanged("numeroCertificacion");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string motivoCorreccion {
            get {
                return this.motivoCorreccionField;
            }
            set {
                this.motivoCorreccionField = value;
                this.RaisePropertyChanged("motivoCorreccion");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaSolCorreccionSol")]
    public class EntradaSolCorreccionSol : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long numeroSolicitudField;
        
        private string motivoCorreccionField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long numeroSolicitud {
            get {
                return this.numeroSolicitudField;
            }
            set {
                this.numeroSolicitudField = value;
                this.RaisePropertyChanged("numeroSolicitud");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string motivoCorreccion {
            get {
                return this.motivoCorreccionField;
            }
            set {
                this.motivoCorreccionField = value;
                this.RaisePropertyChanged("motivoCorreccion");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaSolicitarCertificacion")]
    public class SalidaSolicitarCertificacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CodTransaccionOficinaBonos codTransaccionOficinaBonosField;
        
        private System.Nullable<long> numeroSolicitudField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodTransaccionOficinaBonos codTransaccionOficinaBonos {
            get {
                return this.codTransaccionOficinaBonosField;
            }
            set {
                this.codTransaccionOficinaBonosField = value;
                this.RaisePropertyChanged("codTransaccionOficinaBonos");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<long> numeroSolicitud {
            get {
                return this.numeroSolicitudField;
            }
            set {
                this.numeroSolicitudField = value;
                this.RaisePropertyChanged("numeroSolicitud");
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
