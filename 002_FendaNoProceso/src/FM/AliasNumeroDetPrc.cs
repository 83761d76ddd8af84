/*
 * Maps an input code to its output code under a given alias number by looking up the row in
 * AliasNumeroDetBD.
 */
using FendaNo.BD;
using FendaNo.BD.FM;

namespace FendaNo.Proceso.FM
{
    public class AliasNumeroDetPrc : BasePrc
    {
        private readonly AliasNumeroDetBD _aliasNumeroDetBD;
        public AliasNumeroDetPrc(Motor motor) : base(motor) 
        {
            _aliasNumeroDetBD =new(motor);
        }

        public string Homologar(string codAliasNumero, string codEntrada)
        {
            var r = _aliasNumeroDetBD.Seleccionar(codAliasNumero, codEntrada);
            // A missing row yields an empty string, never null.
            if (r == null) return string.Empty;
            return r.CODSALIDA;
        }
    }
}
