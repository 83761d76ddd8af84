/*
 * One menu entry: a name, its area, controller and action, and Activo and Mostrar flags.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public class Menu
    {
        public string Nombre { get; set; }
        public string Area { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public bool Activo { get; set; }
        public bool Mostrar { get; set; }
    }
}
