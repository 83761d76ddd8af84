using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Flags such as ACTIVO, ESNOVEDAD and AJUSTABLE are text, not bool, so code must compare
    /// against the stored value. TIPOCONCEPTO is also text, so the rule noted on CODCONCEPTOBASE
    /// compares a string, not the number 1. Decimal members read 0 when unset, while members typed
    /// Decimal? stay null.
    /// </summary>
    public class Concepto_MCL
    {
        /// <summary>
        /// Código del concepto.
        /// </summary>
        public String CODCONCEPTO
        {
            get;
            set;
        }

        /// <summary>
        /// Descripción del concepto.
        /// </summary>
        public String CONCEPTO
        {
            get;
            set;
        }

        /// <summary>
        /// Tipo de concepto.
        /// </summary> 
        public String TIPOCONCEPTO
        {
            get;
            set;
        }

        /// <summary>
        /// Prioridad de un concepto de descuento.
        /// </summary>
        public decimal PRIORIDADDESCUENTO
        {
            get;
            set;
        }

        /// <summary>
        /// Indica si es un concepto reconocido como una novedad.
        /// </summary>
        public String ESNOVEDAD
        {
            get;
            set;
        }

        /// <summary>
        /// A text flag like the others, null until set.
        /// </summary>
        public String ESGRAVABLE
        {
            get;
            set;
        }

        /// <summary>
        /// Indica si aplica o no para retefuente.
        /// </summary>
        public String ESDEDUCIBLERETENCION
        {
            get;
            set;
        }

        /// <summary>
        /// Marca que indica si el concepto esta activo o no.
        /// </summary>
        public String ACTIVO
        {
            get;
            set;
        }

        /// <summary>
        /// Tipo de tercero relacionado con un concepto.
        /// </summary>
        public String TIPOTERCERO
        {
            get;
            set;
        }

        /// <summary>
        /// Código del tercero relacionado con un concepto.
        /// </summary>
        public Decimal? CODTERCERO
        {
            get;
            set;
        }

        /// <summary>
        /// Código del tipo de fondo relacionado con un concepto de descuento.
        /// </summary>
        public Decimal? CODFONDOTIPO
        {
            get;
            set;
        }

        /// <summary>
        /// Código concepto valor para aplicar valor base en la generación de la novedad aplica solo para TIPOCONCEPTO distinto de 1.
        /// </summary>
        public String CODCONCEPTOBASE
        {
            get;
            set;
        }

        /// <summary>
        /// Observaciones del concepto.
        /// </summary>
        public String OBSCONCEPTO
        {
            get;
            set;
        }

        /// <summary>
        /// Código de la unidad de la novedad.
        /// </summary>
        public String CODUNIDADNOVEDAD
        {
            get;
            set;
        }

        /// <summary>
        /// Código de la regla de validación que se aplicará a la novedad (difiedad)
        /// </summary>
        public String CODREGLAVALIDACION
        {
            get;
            set;
        }

        /// <summary>
        /// Código de dominio que se consume para llenar el botón de valores ocasionales.
        /// </summary>
        public String CODDOMINIO
        {
            get;
            set;
        }

        /// <summary>
        /// Text with no default, so null until set.
        /// </summary>
        public String FUNCIONNOVEDAD
        {
            get;
            set;
        }

        /// <summary>
        /// Indica si al dar doble click en la novedad, se puede o no cambiar el tipo en el panel emergente. Si está en N, el tipo de la novedad no seleccionable.
        /// </summary>
        public String PUEDECAMBIARTIPO
        {
            get;
            set;
        }

        /// <summary>
        /// Indica si puede o no aplicar ajuste retroactivos.
        /// </summary>
        public String AJUSTABLE
        {
            get;
            set;
        }

        /// <summary>
        /// Indica si genera o no provisiones en la liquidación.
        /// </summary>
        public String PROVISIONABLE
        {
            get;
            set;
        }

        /// <summary>
        /// A text flag, null until set.
        /// </summary>
        public String ESNOVEDADPROPORCIONAL
        {
            get;
            set;
        }

        /// <summary>
        /// A text flag, null until set.
        /// </summary>
        public String ESMULTINOVEDAD
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, so an unset rounding method reads 0, the same as a stored 0.
        /// </summary>
        public decimal METODOREDONDEO
        {
            get;
            set;
        }

        /// <summary>
        /// Valor del redondeo del concepto.
        /// </summary>
        public decimal DECIMALESREDONDEO
        {
            get;
            set;
        }

        /// <summary>
        /// Indica que si el concepto es modificado (reajuste)
        /// </summary>
        public String TMPCONCEPTOREAJ
        {
            get;
            set;
        }

        /// <summary>
        /// Indica que el concepto es un beneficio y se relaciona con la forma de pago en la nómina.
        /// </summary>
        public String ESBENEFICIO
        {
            get;
            set;
        }

        /// <summary>
        /// Indica el tipo de descuento de libranza si aplica.
        /// </summary>
        public String DESCUENTOLIBRANZATIPO
        {
            get;
            set;
        }

        /// <summary>
        /// Relacionado con un cod tercero.
        /// </summary>
        public String INTERVENIDO
        {
            get;
            set;
        }

        /// <summary>
        /// Relacionado con un cod tercero.
        /// </summary>
        public Decimal? CODTERCEROINTERVENCION
        {
            get;
            set;
        }

        /// <summary>
        /// This is a string here, while the request models carry CodProceso as Int64, so convert
        /// when mapping between them.
        /// </summary>
        public String CODIGOPROCESO
        {
            get;
            set;
        }
    }
}
