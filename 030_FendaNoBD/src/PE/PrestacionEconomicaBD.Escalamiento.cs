using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What 002 PrestacionTutelaPrc, PrestacionAuxilioPrc, FalloPrc and ConciliacionPrc call on PrestacionEconomicaBD and no
    /// kept piece holds, over the kept model.
    /// </summary>
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// The output (CODSALIDA) of the alias entry; null when the alias has no such entry.
        /// </summary>
        public string SeleccionarAliasNumeroDet(string codAliasNumero, string codEntrada)
        {
            return Motor.LeerAliasNumeroDet(codAliasNumero, codEntrada, null);
        }
    }
}
