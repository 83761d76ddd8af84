namespace FendaNo.BD
{
    /// <summary>
    /// Codes that PrestacionEconomicaBD writes into its queries and compares. No file gives their values: guessed
    /// codes, to check against the database catalogues.
    /// </summary>
    public static class Constantes
    {
        // payroll concepts of the FNA discount (25 %, 50 %, 100 %) and their states
        public const int CONCEPTONOMINA_25 = 1;
        public const int CONCEPTONOMINA_50 = 2;
        public const int CONCEPTONOMINA_100 = 3;
        public const int ESTADOPAGOCONCEPTONOMINA = 1;
        public const int ESTADOPROCESADOCPTNOMINA = 2;
        public const int ESTADOPAGOCPTNOMINARETIROCONTABILIZADO = 3;
        public const int COUNT_DESCUENTO_FNA = 2;
        // state "vigente" of garnishment amounts and payroll novelties
        public const int ESTADO_VIGENTE = 1;
        // document type "cédula" (C)
        public const decimal PEN_TIPO_DOCUMENTO_C = 1;
        // master catalogue Sí/No
        public const int CATALOGO_SINO = 1;
        // premise of a consolidated prescription
        public const decimal PREM_PREESCRIPCION_CONSOLIDADO = 1;
        // benefit concept "fondo exceso y no vale acciones"
        public const decimal SELNONOR_Fondo_EXCESO_Y_NO_VALE_ACCIONES = 1;
    }
}
