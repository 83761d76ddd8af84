using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Peticion de un proceso FM (tipo PFM), en JSON: la clase de EvbeLio.FM.Proceso a crear y sus parametros,
    /// como PeticionFM lo es para los archivos (AFM).
    /// </summary>
    public class ProcesoFM
    {
        public string Clase { get; set; }

        public List<ProcesoFMParametro> Parametros { get; set; } = new List<ProcesoFMParametro>();
    }
}
