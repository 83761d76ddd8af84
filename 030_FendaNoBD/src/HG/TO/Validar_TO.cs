using System;

namespace FendaNo.Comun.HG.TO
{
    /// <summary>
    /// Validaciones de texto del lado FendaNo (Sql y los procesos TO), con la misma logica que EVROLIN.HG.Comun.Validar.
    /// </summary>
    public class Validar_TO
    {
        public static bool EsNumero(string Valor)
        {
            bool Valida = false;

            try
            {
                decimal dato = Decimal.Parse(Valor);
                Valida = true;
            }
            catch { }

            return Valida;
        }

        public static bool EsNumeroBlanco(string Valor)
        {
            if (Valor.Trim().Length == 0)
                return true;
            return EsNumero(Valor);
        }

        public static bool EsFecha(string Valor)
        {
            bool Valida = false;

            try
            {
                DateTime Fecha = Fecha_TO.ParseFecha(Valor);
                Valida = true;
            }
            catch { }

            return Valida;
        }
    }
}
