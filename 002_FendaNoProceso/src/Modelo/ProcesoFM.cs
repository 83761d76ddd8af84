using System;
using System.Collections.Generic;

namespace FendaNo.Modelo
{
    /// <summary>
    /// Proceso FM en cola (PFM): los procesos de 002 guardan su serialización JSON en Proceso_MH.PARAMXML;
    /// Clase nombra el proceso que lo ejecuta y Parametros sus valores.
    /// </summary>
    public class ProcesoFM
    {
        public String Clase { get; set; }
        public List<ProcesoFMParametro> Parametros { get; set; }
    }

    /// <summary>
    /// Parámetro de un proceso FM: posición, tipo ("C" cadena, "N" número, "F" fecha) y valor en texto.
    /// </summary>
    public class ProcesoFMParametro
    {
        public int Posicion { get; set; }
        public String Tipo { get; set; }
        public String Valor { get; set; }
    }
}
