namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Accion de guardado cuyo nombre se pasa a Mensajes.AgregarExitoso (U = actualizar). Numero supuesto.
    /// </summary>
    public enum EnumAccionGuardar
    {
        U = 1
    }
}
