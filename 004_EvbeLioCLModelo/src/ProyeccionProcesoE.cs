/*
 * Holds a process header: code, name, cut-off date, state, group code and a text flag.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class ProyeccionProcesoE
    {
        #region atributos
        public string CODPROYECCIONPROCESO { get; set; }
        public string PROYECCIONPROCESO { get; set; }
        public DateTime FECHACORTE { get; set; }
        public string ESTADO { get; set; }
        public string CODCONCEPTOGRUPO { get; set; }
        /// <summary>
        /// A text flag in PascalCase, unlike the upper-case members around it.
        /// </summary>
        public string EsProcesoAsociado { get; set; }
        #endregion
    }
}
