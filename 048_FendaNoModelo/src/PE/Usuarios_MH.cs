using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// User of a benefit claim (PrestacionEconomica_MPE.Usuarios_MH, loaded by CODUSUARIO in PrestacionEconomicaBD.SeleccionarAsync).
    /// </summary>
    public class Usuarios_MH
    {
        [Key]
        public decimal CODUSUARIO { get; set; }
        public string USUARIO { get; set; }
        public string Roles_MH { get; set; }
    }
}
