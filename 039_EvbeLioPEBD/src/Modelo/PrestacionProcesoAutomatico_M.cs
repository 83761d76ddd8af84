namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Prestación que un proceso automático (notificación, desistimiento tácito) debe mover, con la conexión de su entidad.
    /// </summary>
    public class PrestacionProcesoAutomatico_M
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string CODCONEXION { get; set; }
    }
}
