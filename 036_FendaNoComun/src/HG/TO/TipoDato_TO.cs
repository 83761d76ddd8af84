using System;

namespace FendaNo.Comun.HG.TO
{
    /// <summary>
    /// Enumerador para asociar los campos de los reportes con los diferentes tipos de dato 
    /// </summary>
    public enum TipoDato_TO
    {
        /// <summary>
        /// Fecha is 0, so an unset TipoDato_TO field reads as Fecha.
        /// </summary>
        Fecha = 0,
        Numerico = 1,
        Caracter = 2,
        Boolean = 3
    }
}
