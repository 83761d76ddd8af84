namespace EvbeLio.HG.Modelo
{
   /// <summary>
   /// Documento digital guardado por funcionalidad y referencia (tabla DATODIGITAL_TH).
   /// </summary>
   public class DatoDigital_MH
    {
        public decimal CODDATODIGITAL { get; set; }
        public decimal CODFUNCIONALIDAD { get; set; }
        public string REFERENCIA { get; set; }
        public string NOMBRE { get; set; }
        public string NUEVONOMBRE { get; set; }
        public byte[] ARCHIVO { get; set; }
        public string CUMPLE { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
