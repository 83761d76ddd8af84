/*
 * Links a company position code to a general position code and its name, with all three held as
 * strings.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class CargoEmpresa_MPP
    {
        public string CODCARGOEMPRESA { get; set; }
        public string CODCARGO { get; set; }
        public string CARGOEMPRESA { get; set; }
        
    }
}
