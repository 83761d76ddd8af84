/*
 * Tree node whose children list holds further CargoArbolE nodes and is null until assigned. The
 * property @checked uses the verbatim prefix because checked is a C# keyword.
 */
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Clase Para generar un arbol de cargos
    /// </summary>
    public class CargoArbolE
    {
        public string id { get; set; }
        public string text { get; set; }
        public string population { get; set; }
        public string flagUrl { get; set; }
        public bool @checked { get; set; }
        public bool hasChildren { get; set; }
        public virtual List<CargoArbolE> children { set; get; }
    }
}
