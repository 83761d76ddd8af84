namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Parent-cotizante flow steps read by PadreCotizantePrc. The codes are in no file and follow
    /// the 100-125 of EnumTFMPadreCotizanteProcesoPaso.
    /// </summary>
    public enum EnumPadreCotizantePaso
    {
        ValidarDatosFaltantes = 126,
        RegistrarDatosCompletar = 127,
        RegistrarDatosDevueltos = 128
    }
}
