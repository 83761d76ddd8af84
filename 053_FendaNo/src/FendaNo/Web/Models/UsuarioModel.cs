/*
 * Holds an account's numeric ID, user name and password value.
 */
namespace FendaNo.Web.Models;

public class UsuarioModel
{
    public decimal ID { get; set; }
    public string USUARIO { get; set; }
    public string CLAVE { get; set; }
}
