/*
 * A parent menu group: names, icon, Activo and Mostrar flags, and its child Menu entries.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class MenuPadre
    {
        public string Nombre { get; set; }
        public string NombreMostrar { get; set; }
        public string Icono { get; set; }
        public bool Activo { get; set; }
        public bool Mostrar { get; set; }
        public List<Menu> MenuLista { get; set; }
    }
}
