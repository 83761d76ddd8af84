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
    public partial class TipoFactoresAporte : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int codFactorAporteField;
        
        private string nomFactorAporteField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int codFactorAporte {
            get {
                return this.codFactorAporteField;
            }
            set {
                this.codFactorAporteField = value;
                this.RaisePropertyChanged("codFactorAporte");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomFactorAporte {
            get {
                return this.nomFactorAporteField;
            }
            set {
                this.nomFactorAporteField = value;
                this.RaisePropertyChanged("nomFactorAporte");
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
