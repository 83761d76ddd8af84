/*
 * Keys used to look up configuration entries, kept in one place so callers don't repeat the
 * literal strings.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// The fields are static readonly rather than const, so they cannot be used as switch case
    /// labels or attribute arguments.
    /// </summary>
    public static class ConfiguracionEntrada_TO
    {
        public static readonly String HistoriaSalarialTiempoAtras = "HISSALTIEATR";
        public static readonly String UsuarioExternoTipoDocumento = "USUEXTTIPDOC";
        public static readonly String BeneficiarioDiaMinEdad = "BENDIAMINEDAD";
        public static readonly String ActoAdministrativoNumeroAutomatico = "ACTADMNUMAUT";
        public static readonly String CodFactorEmbargos = "FACVALEMB";
    }
}
