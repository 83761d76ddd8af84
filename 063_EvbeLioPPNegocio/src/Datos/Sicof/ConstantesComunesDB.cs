namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Valores de columnas del modelo Sicof con los que compara SicofSe.
    /// </summary>
    public static class ConstantesComunesDB
    {
        /// <summary>Motivos de fin de vinculación (DESMOTIVOFINALVINCULACION) que cuentan como vigentes.</summary>
        public const string CERO = "0";
        public const string Numero2 = "2";
        public const string Numero4 = "4";
        public const string Numero5 = "5";
        /// <summary>Estado de la dependencia (DESMESTADODEPENDENCIA) que SicofSe lista.</summary>
        public const string BDD = "BDD";
        /// <summary>Indicador de activo (INDICACTIVO).</summary>
        public const string Estado = "S";
    }
}
