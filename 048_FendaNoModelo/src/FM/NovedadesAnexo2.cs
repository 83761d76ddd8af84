using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Enum con los Tipos de Novedades - Anexo 2
    /// </summary>
    public enum NovedadesAnexo2
    {
        E01 = 0,
        E02 = 1,
        E03 = 2,
        /// <summary>
        /// Repeats E01's 0, as E05 repeats E02 and EOS repeats E03, so each pair compares equal.
        /// </summary>
        E04 = 0,
        E05 = 1,
        EOS = 2
    }
}
