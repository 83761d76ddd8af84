namespace EvbeLio.PP.Modelo
{
    /// <summary>Nivel de contratación de la planta (códigos supuestos)</summary>
    public enum OpcionesNivelPlanta
    {
        Planta = 1,
        Provision = 2,
        Aspirante = 3,
        Pensionado = 4
    }
}
