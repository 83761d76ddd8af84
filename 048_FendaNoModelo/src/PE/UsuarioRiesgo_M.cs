using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Risk-user record of a benefit claim (PEListaBD.UsuarioRiesgoRegistro).
    /// </summary>
    public class UsuarioRiesgo_M
    {
        [Key]
        public string USUARIO { get; set; }
    }
}
