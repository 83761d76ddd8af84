/*
 * Holds a process header with validation and Entity Framework mapping attributes, plus two values
 * kept out of the mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.CL.Modelo
{
    public class ProyeccionProceso_MCL
    {
        #region atributos
        public string CODPROYECCIONPROCESO { get; set; }
        public string PROYECCIONPROCESO { get; set; }
        /// <summary>
        /// FECHACORTE is a non-nullable DateTime, so Required alone does not catch an unset
        /// DateTime.MinValue. DataType only gives display and editing hints and does not check the
        /// value.
        /// </summary>
        [Required(ErrorMessage = "La fecha es obligatoria.")]
        [DataType(DataType.DateTime)]
        public DateTime FECHACORTE { get; set; }
        public string ESTADO { get; set; }
        public string CODCONCEPTOGRUPO { get; set; }
        /// <summary>
        /// NotMapped keeps Modo and ExistenRegistroAso out of Entity Framework's table mapping, so
        /// they are neither read from nor written to the database.
        /// </summary>
        [NotMapped] public string Modo { get; set; }
        /// <summary>
        /// Starts as "N" on every new instance, including ones Entity Framework creates, until code
        /// changes it.
        /// </summary>
        [NotMapped] public string ExistenRegistroAso { get; set; } = "N";
        #endregion
    }
}
