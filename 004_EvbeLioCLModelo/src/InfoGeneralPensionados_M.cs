using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo de datos de información general para el esquema de pensionados.
    /// </summary>
    public class InfoGeneralPensionados_M
    {
        /// <summary>
        /// Propiedad que indica si está usando el esquema de pensionados.
        /// </summary>
        public bool EsEsquemaPensionados { get; set; }

        /// <summary>
        /// Propiedad que indica los valores que está retirando para el tipo de prestación del embargo.
        /// </summary>
        public string TipoPrestacionNovEmbNoRetro { get; set; }

        /// <summary>
        /// Propiedad de la situación laboral para activar empleados.
        /// </summary>
        public string SituacionLaboralActivacion { get; set; }

        /// <summary>
        /// Propiedad de la situación laboral para suspender empleados.
        /// </summary>
        public string SituacionLaboralSuspension { get; set; }

        /// <summary>
        /// Propiedad de los parentescos que requieren escolaridad.
        /// </summary>
        public string ParentescosRequiereEscolaridad { get; set; }

        /// <summary>
        /// Propiedad del código de concepto referencia para los líquidos procesados sobre embargos.
        /// </summary>
        public string CodConceptoReferenciaEmbargos { get; set; }

        /// <summary>
        /// Colección Concepto procesados por la liquidación de retroactivo.
        /// </summary>
        public List<ColeccionConcepto_MCL> ColeccionConceptoRetroEntreVinc { get; set; }
    }
}
