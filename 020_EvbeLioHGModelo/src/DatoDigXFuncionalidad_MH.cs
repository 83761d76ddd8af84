namespace EvbeLio.HG.Modelo
{
   /// <summary>
   /// Tipo de dato digital que pide una funcionalidad (tabla DATODIGXFUNCIONALIDAD_TH).
   /// </summary>
   public class DatoDigXFuncionalidad_MH
    {
        public decimal CODFUNCIONALIDAD { get; set; }
        public decimal CODTIPODATODIGITAL { get; set; }
    }
}
