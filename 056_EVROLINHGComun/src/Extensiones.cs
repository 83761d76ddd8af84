using System.Linq;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Extensiones de uso general. In: si el valor esta en la lista (EvaluadorProPrc: el parentesco del pensionado en los
    /// parentescos que requieren escolaridad).
    /// </summary>
    public static class Extensiones
    {
        public static bool In<T>(this T Valor, params T[] Lista)
        {
            return Lista.Contains(Valor);
        }
    }
}
