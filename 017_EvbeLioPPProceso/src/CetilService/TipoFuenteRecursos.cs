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
    public partial class TipoFuenteRecursos : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int codFuenteRecursosField;
        
        private string nomFuenteRecursosField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int codFuenteRecursos {
            get {
                return this.codFuenteRecursosField;
            }
            set {
                this.codFuenteRecursosField = value;
                this.RaisePropertyChanged("codFuenteRecursos");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomFuenteRecursos {
            get {
                return this.nomFuenteRecursosField;
            }
            set {
                this.nomFuenteRecursosField = value;
                this.RaisePropertyChanged("nomFuenteRecursos");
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
