/*
 * Describes a request as a class name, two flags and an ordered list of parameters, each given by
 * position, type name and text value.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class PeticionFM
    {
        public Boolean CterEspeciales { get; set; }
        public Boolean ArchivoBase { get; set; }
        public String Clase { get; set; }
        public List<PeticionFMParametro> Parametros { get; set; } = new List<PeticionFMParametro>();
    }

    public class PeticionFMParametro
    {
        public int Posicion { get; set; }
        public String Tipo { get; set; }
        public String Valor { get; set; }
    }
}
