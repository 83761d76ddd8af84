using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace EvbeLio.PP.Proceso.CetilService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public partial class InformacionFuncionario : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string tipoInformacionFirmaField;
        
        private TipoIdentificacionAfiliado tipoIdentificacionFuncionarioField;
        
        private long numeroIdentificacionFuncionarioField;
        
        private NombrePersona nombreFuncionarioField;
        
        private int cargoField;
        
        private string actoNombramientoField;
        
        private System.DateTime fechaNombramientoField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string tipoInformacionFirma {
            get {
                return this.tipoInformacionFirmaField;
            }
            set {
                this.tipoInformacionFirmaField = value;
                this.RaisePropertyChanged("tipoInformacionFirma");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public TipoIdentificacionAfiliado tipoIdentificacionFuncionario {
            get {
                return this.tipoIdentificacionFuncionarioField;
            }
            set {
                this.tipoIdentificacionFuncionarioField = value;
                this.RaisePropertyChanged("tipoIdentificacionFuncionario");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long numeroIdentificacionFuncionario {
            get {
                return this.numeroIdentificacionFuncionarioField;
            }
            set {
                this.numeroIdentificacionFuncionarioField = value;
                this.RaisePropertyChanged("numeroIdentificacionFuncionario");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public NombrePersona nombreFuncionario {
            get {
                return this.nombreFuncionarioField;
            }
            set {
                this.nombreFuncionarioField = value;
                this.RaisePropertyChanged("nombreFuncionario");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int cargo {
            get {
                return this.cargoField;
            }
            set {
                this.cargoField = value;
                this.RaisePropertyChanged("cargo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string actoNombramiento {
            get {
                return this.actoNombramientoField;
            }
            set {
                this.actoNombramientoField = value;
                this.RaisePropertyChanged("actoNombramiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=6)]
        public System.DateTime fechaNombramiento {
            get {
                return this.fechaNombramientoField;
            }
            set {
                this.fechaNombramientoField = value;
                this.RaisePropertyChanged("fechaNombramiento");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
