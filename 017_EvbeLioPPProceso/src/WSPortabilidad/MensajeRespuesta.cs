namespace EvbeLio.PP.Proceso.WSPortabilidad
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public class MensajeRespuesta : object, System.ComponentModel.INotifyPropertyChanged
    {

        private int estadoField;

        private string mensajeField;

        private Empleado_MPP empleadoField;

        private Direccion_MTH direccionField;

        private Academica_MPP[] academicaField;

        private Familiar_MPP[] familiarField;

        private Docente_MPP[] docenteField;

        private EscalafonHistoria_MGE[] escalafonHistoriaField;

        private Vinculacion_MPP[] vinculacionField;

        private VinculacionDet_MPP[] vinculacionDetField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public int Estado
        {
            get
            {
                return this.estadoField;
            }
            set
            {
                this.estadoField = value;
                this.RaisePropertyChanged("Estado");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Mensaje
        {
            get
            {
                return this.mensajeField;
            }
            set
            {
                this.mensajeField = value;
                this.RaisePropertyChanged("Mensaje");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public Empleado_MPP Empleado
        {
            get
            {
                return this.empleadoField;
            }
            set
            {
                this.empleadoField = value;
                this.RaisePropertyChanged("Empleado");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public Direccion_MTH Direccion
        {
            get
            {
                return this.direccionField;
            }
            set
            {
                this.direccionField = value;
                this.RaisePropertyChanged("Direccion");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 4)]
        public Academica_MPP[] Academica
        {
            get
            {
                return this.academicaField;
            }
            set
            {
                this.academicaField = value;
                this.RaisePropertyChanged("Academica");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 5)]
        public Familiar_MPP[] Familiar
        {
            get
            {
                return this.familiarField;
            }
            set
            {
                this.familiarField = value;
                this.RaisePropertyChanged("Familiar");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 6)]
        public Docente_MPP[] Docente
        {
            get
            {
                return this.docenteField;
            }
            set
            {
                this.docenteField = value;
                this.RaisePropertyChanged("Docente");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 7)]
        public EscalafonHistoria_MGE[] EscalafonHistoria
        {
            get
            {
                return this.escalafonHistoriaField;
            }
            set
            {
                this.escalafonHistoriaField = value;
                this.RaisePropertyChanged("EscalafonHistoria");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 8)]
        public Vinculacion_MPP[] Vinculacion
        {
            get
            {
                return this.vinculacionField;
            }
            set
            {
                this.vinculacionField = value;
                this.RaisePropertyChanged("Vinculacion");
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order = 9)]
        public VinculacionDet_MPP[] VinculacionDet
        {
            get
            {
                return this.vinculacionDetField;
            }
            set
            {
                this.vinculacionDetField = value;
                this.RaisePropertyChanged("VinculacionDet");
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
