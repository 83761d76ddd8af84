/*
 * Plain data holder for three strings, FechaContable, MesContable and Referencia, all kept as
 * text.
 */
namespace EvbeLio.Rpt.CL
{
    public class PrimerRegistro_M
    {
        #region Atributos
        public string FechaContable { get; set; }
      public string MesContable { get; set; }
      public string Referencia { get; set; }
        #endregion
    }
}
