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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webservices.cetil.minhacienda.gov.co/InformacionVinculacion")]
    public partial class tipoTipoVinculacion : object, System.ComponentModel.INotifyPropertyChanged {

        private string codTipoVinculacionField;

        private string nomTipoVinculacionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string codTipoVinculacion {
            get {
                return this.codTipoVinculacionField;
            }
            set {
                this.codTipoVinculacionField = value;
                this.RaisePropertyChanged("codTipoVinculacion");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string nomTipoVinculacion {
            get {
                return this.nomTipoVinculacionField;
            }
            set {
                this.nomTipoVinculacionField = value;
                this.RaisePropertyChanged("nomTipoVinculacion");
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
