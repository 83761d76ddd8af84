namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Trámite (tabla TRAMITE_TTL): el empleado que lo pidió, su tipo y sus datos en JSON (lista de TramiteDato).
    /// </summary>
    public class Tramite_MTL
    {
        public decimal CODTRAMITE { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CODTIPOTRAMITE { get; set; }

        public string DATOS { get; set; }
    }
}
