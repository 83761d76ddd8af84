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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/InformacionVinculacion")]
    public partial class TipoNivelEstablecimiento : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int codNivelEstablecimientoField;
        
        private string nomNivelEstablecimientoField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int codNivelEstablecimiento {
            get {
                return this.codNivelEstablecimientoField;
            }
            set {
                this.codNivelEstablecimientoField = value;
                this.RaisePropertyChanged("codNivelEstablecimiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomNivelEstablecimiento {
            get {
                return this.nomNivelEstablecimientoField;
            }
            set {
                this.nomNivelEstablecimientoField = value;
                this.RaisePropertyChanged("nomNivelEstablecimiento");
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
