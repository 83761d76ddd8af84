/*
 * Copies four regime fields from a model onto the PrestacionOTCes_MPE row that matches a
 * prestación code, then saves through the shared _contexto.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System;
using Dapper;
using Oracle.ManagedDataAccess.Client;
using static Oracle.ManagedDataAccess.Client.OracleDbType;
using System.Runtime;
using System.Linq.Expressions;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Contiene los métodos para realizar CRUD de una prestación OT en la Base de Datos.
    /// </summary>
    public partial class PrestacionOTBD_TO : BaseBD
    {
        public void ActualizarCesantiaOT(decimal codPrestacion, PrestacionOTCes_MPE_TO modelo)
        {
            // Returns null when no row has this code; if several match, only the first one is
            // changed.
            var PrestacionCes = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codPrestacion));
            // A missing row is skipped silently, with no insert and no error.
            if (PrestacionCes != null)
            {
                PrestacionCes.CODMOTIVOCAMREG = modelo.CODMOTIVOCAMREG;
                PrestacionCes.CODREGIMENPARCIAL = modelo.CODREGIMENPARCIAL;
                PrestacionCes.RPFECHADESDE = modelo.RPFECHADESDE;
                PrestacionCes.RPFECHAHASTA = modelo.RPFECHAHASTA;
                // Only these four fields change; the row's other columns keep their stored values.
                _contexto.SaveChanges();
            }
        }
    }
}
