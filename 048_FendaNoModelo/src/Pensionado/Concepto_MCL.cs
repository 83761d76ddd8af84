using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla CONCEPTO
    /// </summary>
    public class Concepto_MCL
    {
        /// <summary>
        /// Código del concepto.
        /// </summary>
        public string CODCONCEPTO { get; set; }

        /// <summary>
        /// Nombre del concepto.
        /// </summary>
        public string CONCEPTO { get; set; }

        /// <summary>
        /// Tipo de concepto (altas/devengos o bajas/deducciones)
        /// </summary>
        public string TIPOCONCEPTO { get; set; }

        /// <summary>
        /// Orden en que se descontaran los deducidos.
        /// </summary>
        public decimal PRIORIDADDESCUENTO { get; set; }

        /// <summary>
        /// Indica si el concepto es novedad (sólo para devengos/deducciones)
        /// </summary>
        public string ESNOVEDAD { get; set; }

        /// <summary>
        /// Indica si el concepto es gravable (sólo para devengo/deducción)
        /// </summary>
        public string ESGRAVABLE { get; set; }

        /// <summary>
        /// Indica si el concepto es deducible de retención (sólo deducción)
        /// </summary>
        public string ESDEDUCIBLERETENCION { get; set; }

        /// <summary>
        /// Indica si el concepto está activo para las liquidaciones.
        /// </summary>
        public string ACTIVO { get; set; }

        /// <summary>
        /// Indica el tipo de tercero (sólo para deducciones).
        /// </summary>
        public string TIPOTERCERO { get; set; }

        /// <summary>
        /// Código del tercero al que pertenece la deducción.
        /// </summary>
        public decimal? CODTERCERO { get; set; }

        /// <summary>
        /// Tipo de fondo al que pertenece si es fondo
        /// </summary>
        public decimal? CODFONDOTIPO { get; set; }

        /// <summary>
        /// Código de concepto de dependencia para utilizar en novedadDet.
        /// </summary>
        public string CODCONCEPTOBASE { get; set; }

        /// <summary>
        /// Observación del concepto
        /// </summary>
        public string OBSCONCEPTO { get; set; }

        /// <summary>
        /// Código de la unidad de la novedad para utilizar en novedadDet. 
        /// </summary>
        public string CODUNIDADNOVEDAD { get; set; }

        /// <summary>
        /// Código de la regla de validación que debe cumplir el concepto al momento de cargarse, como en el caso de horas.
        /// </summary>
        public string CODREGLAVALIDACION { get; set; }

        /// <summary>
        /// Código del dominio para validaciones generales del concepto, cuando los conceptos de pueden definir por dominio
        /// </summary>
        public string CODDOMINIO { get; set; }

        /// <summary>
        /// Función que se ejecuta en el calculo de devengos/deducciones cuando el valor de la novedad es calculado como una herencia
        /// </summary>
        public string FUNCIONNOVEDAD { get; set; }

        /// <summary>
        /// Indica si el concepto puede cambiar de tipo en la novedad, ya que puede en base al valor se convierta en deducción o ingreso
        /// </summary>
        public string PUEDECAMBIARTIPO { get; set; }

        /// <summary>
        /// Indica que la novedad es ajustable
        /// </summary>
        public string AJUSTABLE { get; set; }

        /// <summary>
        /// Indica si el concepto genera provisión
        /// </summary>
        public string PROVISIONABLE { get; set; }

        /// <summary>
        /// Indica si la novedad hija proporcional con base a las fechas del proceso
        /// </summary>
        public string ESNOVEDADPROPORCIONAL { get; set; }

        /// <summary>
        /// Indica si la novedad hija permite varias novedades engancha del mismo concepto
        /// </summary>
        public string ESMULTINOVEDAD { get; set; }

        /// <summary>
        /// Método de redondeo según la tabla de METODOREDONDEO.
        /// </summary>
        public decimal METODOREDONDEO { get; set; }

        /// <summary>
        /// Decimales a los que se redondear según el método de redondeo.
        /// </summary>
        public decimal DECIMALESREDONDEO { get; set; }

        /// <summary>
        /// Código del concepto al que se debe reemplazar el valor cuando es una reajuste.
        /// </summary>
        public string TMPCONCEPTOREAJ { get; set; }

        /// <summary>
        /// Indica si es un beneficio.
        /// </summary>
        public string ESBENEFICIO { get; set; }

        /// <summary>
        /// Indica si el descuento se reduce por tipo de libranza.
        /// </summary>
        public string DESCUENTOLIBRANZATIPO { get; set; }


        /// <summary>
        /// Indica si el concepto tiene intervención, si es otrosi afecta el valor de otra deducción.
        /// </summary>
        public string INTERVENIDO { get; set; }

        /// <summary>
        /// Código del tercero interviniente.
        /// </summary>
        public decimal? CODTERCEROINTERVENCION { get; set; }
        /// <summary>
        /// The process code is a string here, while CODPROCESO is a decimal in the liquidation
        /// models. Converting between them needs an explicit step.
        /// </summary>
        public string CODIGOPROCESO { get; set; }
        /// <summary>
        /// Es prestación de los galbedex
        /// </summary>
        public string ESPRESTACIONFOMAG { get; set; }
        /// <summary>
        /// A text flag like the other ES* indicators, so it is checked by comparing strings.
        /// </summary>
        public string ESSALARIAL { get; set; }
    }
}
