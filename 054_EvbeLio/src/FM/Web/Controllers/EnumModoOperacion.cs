namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Modo en que FM/PrestacionOT abre una solicitud: I vuelve al filtro en modo insertar, EDITAR llega cifrado en OP.
    /// Se usa por su nombre; numeros supuestos.
    /// </summary>
    public enum EnumModoOperacion
    {
        I = 1,
        EDITAR = 2
    }
}
