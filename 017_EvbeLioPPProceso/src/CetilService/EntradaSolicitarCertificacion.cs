#pragma warning disable 1591

namespace EvbeLio.PP.Proceso.CetilService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Xml.Schema;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaSolicitarCertificacion")]
    public class EntradaSolicitarCertificacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private TipoIdentificacionAfiliado tipoIdentificacionPersonaField;
        
        private string numeroIdentificacionPersonaField;
        
        private NombrePersona nombrePersonaField;
        
        private TipoIdentificacionAfiliado tipoIdentificacionAlternoPersonaField;
        
        private string numeroIdentificacionAlternoPersonaField;
        
        private NombrePersona nombreAlternoPersonaField;
        
        private string generoField;
        
        private byte[] soporteDiferenciaRNECField;
        
        private System.DateTime fechaNacimientoField;
        
        private InformacionEmpleador informacionEmpleadorField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public NombrePersona nombrePersona {
            get {
                return this.nombrePersonaField;
            }
            set {
                this.nombrePersonaField = value;
                this.RaisePropertyChanged("nombrePersona");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public TipoIdentificacionAfiliado tipoIdentificacionAlternoPersona {
            get {
                return this.tipoIdentificacionAlternoPersonaField;
            }
            set {
                this.tipoIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("tipoIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string numeroIdentificacionAlternoPersona {
            get {
                return this.numeroIdentificacionAlternoPersonaField;
            }
            set {
                this.numeroIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("numeroIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public NombrePersona nombreAlternoPersona {
            get {
                return this.nombreAlternoPersonaField;
            }
            set {
                this.nombreAlternoPersonaField = value;
                this.RaisePropertyChanged("nombreAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string genero {
            get {
                return this.generoField;
            }
            set {
                this.generoField = value;
                this.RaisePropertyChanged("genero");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=7)]
        public byte[] soporteDiferenciaRNEC {
            get {
                return this.soporteDiferenciaRNECField;
            }
            set {
                this.soporteDiferenciaRNECField = value;
                this.RaisePropertyChanged("soporteDiferenciaRNEC");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=8)]
        public System.DateTime fechaNacimiento {
            get {
                return this.fechaNacimientoField;
            }
            set {
                this.fechaNacimientoField = value;
                this.RaisePropertyChanged("fechaNacimiento");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public InformacionEmpleador informacionEmpleador {
            get {
                return this.informacionEmpleadorField;
            }
            set {
                this.informacionEmpleadorField = value;
                this.RaisePropertyChanged("informacionEmpleador");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/TipoIdentificacionAfiliado")]
    public class TipoIdentificacionAfiliado : object, System.ComponentModel.INotifyPropertyChanged {
        
        private TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2 codTipoIdNacionPersonaAlf2Field;
        
        private string nomTipoIdNacionPersonaField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2 codTipoIdNacionPersonaAlf2 {
            get {
                return this.codTipoIdNacionPersonaAlf2Field;
            }
            set {
                this.codTipoIdNacionPersonaAlf2Field = value;
                this.RaisePropertyChanged("codTipoIdNacionPersonaAlf2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomTipoIdNacionPersona {
            get {
                return this.nomTipoIdNacionPersonaField;
            }
            set {
                this.nomTipoIdNacionPersonaField = value;
                this.RaisePropertyChanged("nomTipoIdNacionPersona");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaCorregirSolicitud")]
    public class SalidaCorregirSolicitud : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CodTransaccionOficinaBonos codTransaccionOficinaBonosField;
        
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/CodTransaccionOficinaBonos")]
    public class CodTransaccionOficinaBonos : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CodTransaccionOficinaBonosCodTransaccionOficinaBonos codTransaccionOficinaBonosField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodTransaccionOficinaBonosCodTransaccionOficinaBonos codTransaccionOficinaBonos {
            get {
                return this.codTransaccionOficinaBonosField;
            }
            set {
                this.codTransaccionOficinaBonosField = value;
                this.RaisePropertyChanged("codTransaccionOficinaBonos");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/EntradaCorregirSolicitud")]
    public class EntradaCorregirSolicitud : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long numeroSolicitudField;
        
        private TipoIdentificacionAfiliado tipoIdentificacionAlternoPersonaField;
        
        private string numeroIdentificacionAlternoPersonaField;
        
        private NombrePersona nombreAlternoPersonaField;
        
        private string generoField;
        
        private byte[] soporteDiferenciaRNECField;
        
        private System.DateTime fechaNacimientoField;
        
        private InformacionEmpleador informacionEmpleadorField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public TipoIdentificacionAfiliado tipoIdentificacionAlternoPersona {
            get {
                return this.tipoIdentificacionAlternoPersonaField;
            }
            set {
                this.tipoIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("tipoIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string numeroIdentificacionAlternoPersona {
            get {
                return this.numeroIdentificacionAlternoPersonaField;
            }
            set {
                this.numeroIdentificacionAlternoPersonaField = value;
                this.RaisePropertyChanged("numeroIdentificacionAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public NombrePersona nombreAlternoPersona {
            get {
                return this.nombreAlternoPersonaField;
            }
            set {
                this.nombreAlternoPersonaField = value;
                this.RaisePropertyChanged("nombreAlternoPersona");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string genero {
            get {
                return this.generoField;
            }
            set {
                this.generoField = value;
                this.RaisePropertyChanged("genero");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true, Order=5)]
        public byte[] soporteDiferenciaRNEC {
            get {
                return this.soporteDiferenciaRNECField;
            }
            set {
                this.soporteDiferenciaRNECField = value;
                this.RaisePropertyChanged("soporteDiferenciaRNEC");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=6)]
        public System.DateTime fechaNacimiento {
            get {
                return this.fechaNacimientoField;
            }
            set {
                this.fechaNacimientoField = value;
                this.RaisePropertyChanged("fechaNacimiento");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public InformacionEmpleador informacionEmpleador {
            get {
                return this.informacionEmpleadorField;
            }
            set {
                this.informacionEmpleadorField = value;
                this.RaisePropertyChanged("informacionEmpleador");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/NombrePersona")]
    public class NombrePersona : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string primerNombreField;
        
        private string segundoNombreField;
        
        private string primerApellidoField;
        
        private string segundoApellidoField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string primerNombre {
            get {
                return this.primerNombreField;
            }
            set {
                this.primerNombreField = value;
                this.RaisePropertyChanged("primerNombre");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string segundoNombre {
            get {
                return this.segundoNombreField;
            }
            set {
                this.segundoNombreField = value;
                this.RaisePropertyChanged("segundoNombre");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string primerApellido {
            get {
                return this.primerApellidoField;
            }
            set {
                this.primerApellidoField = value;
                this.RaisePropertyChanged("primerApellido");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string segundoApellido {
            get {
                return this.segundoApellidoField;
            }
            set {
                this.segundoApellidoField = value;
                this.RaisePropertyChanged("segundoApellido");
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

#pragma warning restore 1591
