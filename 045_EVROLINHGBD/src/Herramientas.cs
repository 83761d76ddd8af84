using System;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Utilidades de enumeraciones: PeticionFltUC (012) nombra con GetName() la integración de cada petición en sus pistas de
    /// auditoría (IntegracionServicios.GetName()).
    /// </summary>
    public static class Herramientas
    {
        public static string GetName(this Enum Valor)
        {
            return Enum.GetName(Valor.GetType(), Valor);
        }
    }
}
