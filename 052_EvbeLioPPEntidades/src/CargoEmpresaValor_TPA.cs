/*
 * Plain holder of one position record with no logic of its own; every field, including the codes
 * and Activo, is kept as text, except the creation date.
 */
using System;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Cargo con los nombres de su nivel, clase y tipo, como lo lee CargoEmpresaValorSe.
    /// </summary>
    public class CargoEmpresaValor_TPA
    {
        public string CodCargo { get; set; }

        public string Cargo { get; set; }

        /// <summary>
        /// Nullable, so a record without a creation date holds null here rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FechaCreacion { get; set; }

        public string CargoNivel { get; set; }

        public string NCargoNivel { get; set; }

        public string Grado { get; set; }

        public string Activo { get; set; }

        public string CargoClase { get; set; }

        public string NCargoClase { get; set; }

        public string CargoTipo { get; set; }

        public string NCargoTipo { get; set; }

        public string CodigoOficial { get; set; }

        public string CargoEstandar { get; set; }

        public string CargoEmpresa { get; set; }
    }
}
