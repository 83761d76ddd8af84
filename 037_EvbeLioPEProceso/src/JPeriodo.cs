using System.Collections.Generic;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Llave de agrupación por periodo (LiquidacionPrestacionProcesoPrc agrupa las fracciones por año): dos llaves
    /// con el mismo periodo son iguales.
    /// </summary>
    public class JPeriodo<T>
    {
        public T Periodo { get; set; }

        public JPeriodo(T periodo)
        {
            Periodo = periodo;
        }

        public override bool Equals(object obj)
        {
            return obj is JPeriodo<T> otro && EqualityComparer<T>.Default.Equals(Periodo, otro.Periodo);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(Periodo);
        }
    }
}
