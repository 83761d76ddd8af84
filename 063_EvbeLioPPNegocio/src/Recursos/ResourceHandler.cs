using System.Resources;

namespace EvbeLio.PP.Recursos
{
    /// <summary>
    /// Lee un texto de los recursos del API (Recursos/Messages.resx) por su clave.
    /// </summary>
    public static class ResourceHandler
    {
        public static string GetValueResource(RecursosEnum.ResourceName recurso, string clave)
        {
            var recursos = new ResourceManager("EvbeLio.PP.Recursos." + recurso, typeof(ResourceHandler).Assembly);
            return recursos.GetString(clave);
        }
    }
}
