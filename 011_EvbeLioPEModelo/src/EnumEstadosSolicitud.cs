namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de pago de un beneficiario de la solicitud de cesantias (CODESTADOPAGO) que se lee en
    /// PE/SolicitudPrestacionCesantias. Codigo supuesto: 1, el que los pagos de FM graban como aprobado (CODESTADOPAGO = 1).
    /// </summary>
    public enum EnumEstadosSolicitud
    {
        Aprobada = 1
    }
}
