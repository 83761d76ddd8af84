/*
 * Picks the active user holding a given role who currently has the fewest active benefit work
 * orders in the given states, and wraps that user name in a UsuarioAsignaVM for assignment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using Dapper;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;
using System.Runtime.Intrinsics.X86;
using System.Runtime.Intrinsics.Arm;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using System.Security.Cryptography;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {

        public UsuarioAsignaVM ObtenerUsuarioAsignarGALBEDEX(string rol,List<decimal> estadosValidos,decimal codAsignacion)
        {

            string usuario;
            // The role compare upper-cases both sides so it ignores case, and the list is
            // materialized so each user is counted separately below.
            var usuariosConEstado = _FMContexto.RolUsuario_MH.Join(_FMContexto.Usuario_MH, ru => ru.USUARIO, u => u.USUARIO, (ru, u) => new { ru, u })
                .Where(h => h.ru.ROL.ToUpper() == rol.ToUpper() && h.u.INACTIVO == "N").Select(h => h.ru.USUARIO)
                .Distinct().ToList();

            // This runs one count query per user, in memory, and sorts ascending, so a user with
            // zero matching orders comes first.
            var usuariosCargaActual = usuariosConEstado
                .Select(usuario => new
                {
                    Usuario = usuario,
                    Cantidad = _FMContexto.PrestacionOT_VPE
                        .Where(f => f.Estado == "A" && f.Usuario == usuario && estadosValidos.Contains(f.CodEstado))
                        .Count()
                })
                .OrderBy(x => x.Cantidad)
                .Select(x => x.Usuario);

           // If no active user has the role, this is null.
           usuario = usuariosCargaActual.FirstOrDefault();

            UsuarioAsignaVM u1 = new UsuarioAsignaVM
            {
                Usuario = usuario
            };

            return u1;
        }
    }

}
