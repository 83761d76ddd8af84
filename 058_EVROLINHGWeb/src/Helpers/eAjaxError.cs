namespace EVROLIN.HG.Web.Helpers
{
    /// <summary>
    /// Código "err" de las respuestas JSON de las acciones llamadas por script (055 PensionadoActivacionSuspensionController:
    /// Exitoso con los datos en "dat", Interno con el mensaje en "msg"). Ningún archivo muestra sus números: son supuestos.
    /// </summary>
    public enum eAjaxError
    {
        Exitoso = 0,
        Interno = 1,
    }
}
