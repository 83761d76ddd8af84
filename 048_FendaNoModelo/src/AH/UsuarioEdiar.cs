/*
 * User edit form data: identity, description, password and change flag, mobile phone, a decimal
 * contador, text flags, mail, UsuarioLadp, gender, job and an optional birth date.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public class UsuarioEdiar
    {
        public string UsuarioId { get; set; }
        public string Usuario { get; set; }
        public string DescripcionUsuario { get; set; }
        public string Clave { get; set; }
        public string Cambiar { get; set; }
        public string TelefonoMovil { get; set; }
        public decimal contador { get; set; }
        public string Inactivo { get; set; }
        public string Email { get; set; }
        public string UsuarioLadp { get; set; }
        public string Estado { get; set; }
        public string Genero { get; set; }
        public string Cargo { get; set; }
        // El '?' permite que sea null si no se selecciona fecha
        public DateTime? FechaNacimiento { get; set; }
    }
}
