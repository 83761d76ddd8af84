namespace EvbeLio.PP.Modelo
{
    /// <summary>Origen de la vinculación (códigos supuestos)</summary>
    public enum OpcionesOrigen
    {
        OLimpieza = 1,
        DocenTemp = 2
    }
}
