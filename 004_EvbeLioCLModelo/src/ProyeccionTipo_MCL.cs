/*
 * A decimal code paired with its text name.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionTipo_MCL
    {
        #region atributos
        public decimal CODPROYECCIONTIPO { get; set; }
        public string PROYECCIONTIPO { get; set; }
        #endregion
    }
}
