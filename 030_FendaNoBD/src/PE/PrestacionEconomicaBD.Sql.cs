namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// SQL texts that this class reads by name (Sql.Actualizar.FMP.EmpleadosFondoPension.*); no file held them.
        /// Nested here, so FendaNo.BD.HG.TO.Sql keeps its name. Table name guessed from the resource path, to check.
        /// </summary>
        private static class Sql
        {
            public static class Actualizar
            {
                public static class FMP
                {
                    public static class EmpleadosFondoPension
                    {
                        // the employee's pension-fund affiliation (AfiliacionFondo_MFM), newest first
                        public const string consultarAfiliacionFondo =
                            "SELECT CODENTIDAD, CODEMPLEADO, NUMVINCULACION, FECHAAFILIACION, FECHACORTEPRESTACION " +
                            "FROM EMPLEADOSFONDOPENSION WHERE CODEMPLEADO = @codEmpleado ORDER BY FECHAAFILIACION DESC";
                    }
                }
            }
        }
    }
}
