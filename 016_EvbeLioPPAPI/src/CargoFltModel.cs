/*
 * Same optional, length-capped position fields as CargoEmpresaFltModel without CargoEmpresa.
 * FechaCreacion is a nullable DateTime, so it stays null when not given.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class CargoFltModel
    {
       
        [MaxLength(50)]
        public String Cargo { get; set; }
        public Nullable<DateTime> FechaCreacion { get; set; }
        [MaxLength(50)]
        public String CargoNivel { get; set; }
        [MaxLength(3)]
        public string Grado { get; set; }
        [MaxLength(1)]
        public String Activo { get; set; }
        [MaxLength(30)]
        public String CargoClase { get; set; }
        [MaxLength(30)]
        public String CargoTipo { get; set; }
        [MaxLength(10)]
        public String CodCargoOficial { get; set; }
        [MaxLength(50)]
        public String CargoEstandar { get; set; }

    }
}
