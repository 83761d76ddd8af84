using System;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Texto asociado a un valor de enumeración (EnumIntCesantiasCarpeta: prefijo de carpeta).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumValorCadenaAttribute : Attribute
    {
        public string Valor { get; private set; }

        public EnumValorCadenaAttribute(string valor)
        {
            Valor = valor;
        }
    }
}
