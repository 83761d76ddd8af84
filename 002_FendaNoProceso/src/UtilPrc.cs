using FendaNo.BD;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso
{
    /// <summary>
    /// Lecturas de configuración (Configuracion2_MH) y de alias numéricos (AliasNumeroDet_MFM)
    /// convertidas al tipo que pide el proceso, y el nombre del mes.
    /// </summary>
    public class UtilPrc : BasePrc
    {
        public UtilPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Valor de la configuración; vacío si no está.
        /// </summary>
        public Task<string> CargarConfiguracion(string codConfiguracion)
        {
            return Task.FromResult(Motor.LeerConfiguracion2(codConfiguracion, string.Empty));
        }

        /// <summary>
        /// Valor de la configuración convertido a T; el valor por defecto de T si no está.
        /// </summary>
        public async Task<T> CargarConfiguracionConvertTo<T>(string codConfiguracion)
        {
            var valor = await CargarConfiguracion(codConfiguracion);
            if (string.IsNullOrEmpty(valor)) return default(T);
            return (T)Convert.ChangeType(valor, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Salida del alias numérico como lista separada por comas, cada elemento convertido a T;
        /// por ejemplo "3,5,7" da [3, 5, 7]. Lista vacía si el alias no está.
        /// </summary>
        public async Task<List<T>> CargarAliasNumeroConvertToList<T>(string codAliasNumero, string codEntrada)
        {
            var valor = Motor.LeerAliasNumeroDet(codAliasNumero, codEntrada, string.Empty);
            if (string.IsNullOrEmpty(valor)) return new List<T>();
            return valor.Split(',').Select(x => (T)Convert.ChangeType(x.Trim(), typeof(T), CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// Nombre del mes (1 = "Enero"), como HistoriaSalConsolidada y Actos_M.
        /// </summary>
        public string MesLetras(int mes)
        {
            switch (mes)
            {
                case 1: return "Enero";
                case 2: return "Febrero";
                case 3: return "Marzo";
                case 4: return "Abril";
                case 5: return "Mayo";
                case 6: return "Junio";
                case 7: return "Julio";
                case 8: return "Agosto";
                case 9: return "Septiembre";
                case 10: return "Octubre";
                case 11: return "Noviembre";
                case 12: return "Diciembre";
                default: return "Mes Desconocido";
            }
        }
    }
}
