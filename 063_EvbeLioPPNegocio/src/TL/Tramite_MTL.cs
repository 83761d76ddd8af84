namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Trámite (tabla TRAMITE_TTL): el empleado que lo pidió y sus datos en JSON (lista de TramiteDato).
    /// </summary>
    public class Tramite_MTL
    {
        public decimal CODEMPLEADO { get; set; }

        public string DATOS { get; set; }
    }
}
