/*
 * User search form: the filter fields, and the matching UsuarioItem rows, each carrying the same
 * fields apart from the list itself.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class UsuarioFiltroViewModel
    {
        public string Usuario { get; set; }
        /// <summary>
        /// Starts as an empty list, so a view can loop over it before any search runs without a
        /// null check.
        /// </summary>
        public List<UsuarioItem> ListaUsuarios { get; set; } = new();
        public string DescripcionUsuario { get; set; }
        public string Inactivo { get; set; }
        public string Email { get; set; }
        public string UsuarioLadp { get; set; }
        public string Estado { get; set; }
        public string Genero { get; set; }
        public string Cargo { get; set; }
        // El '?' permite que sea null si no se selecciona fecha
        public DateTime? FechaNacimiento { get; set; }
    }

    /// <summary>
    /// One listed user, with the same nine fields the filter exposes.
    /// </summary>
    public class UsuarioItem
    {
        public string Usuario { get; set; }
        public string DescripcionUsuario { get; set; }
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
