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
    public partial class TipoInformacionReportada : object, System.ComponentModel.INotifyPropertyChanged {
        
        private TipoInformacionReportadaTipoInformacionReportada tipoInformacionReportadaField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TipoInformacionReportadaTipoInformacionReportada tipoInformacionReportada {
            get {
                return this.tipoInformacionReportadaField;
            }
            set {
                this.tipoInformacionReportadaField = value;
                this.RaisePropertyChanged("tipoInformacionReportada");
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
