using System;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Utilidades que usa PeticionFltUC (012) al leer los archivos de las integraciones: fechas dd/MM/yyyy de las líneas
    /// (la misma regla de posiciones de Validar.ConvertirFecha) y el nombre de un valor de enumeración.
    /// </summary>
    public static class Herramientas
    {
        public static DateTime ConvertirFecha(string Dato)
        {
            return new Validar().ConvertirFecha(Dato);
        }

        public static string GetName(this Enum Valor)
        {
            return Enum.GetName(Valor.GetType(), Valor);
        }
    }
}
