/*
 * Maps a list of untyped beneficiary records onto new PrestacionOTBeneficiario_MPE rows for one
 * prestacion code, and the tipo string picks which fields are copied. Each branch walks listobjeto
 * in order and reads members through dynamic binding, so the items must match the branch's shape.
 * CES items expose a nested BeneficiarioEducacion, PEN items a nested PensionBeneficiario, and AUX
 * items carry the fields directly. Every row produced is marked ESPREVIO "S".
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Office2013.Excel;
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Returns one row per input item, in input order, and removes no duplicates. The tipo
        /// check is case-sensitive, so anything other than exactly "CES", "PEN" or "AUX" returns an
        /// empty list; in that case listobjeto is never enumerated, so a null list also returns
        /// empty. Fields a branch leaves unassigned keep the defaults of a newly built row.
        /// </summary>
        public List<PrestacionOTBeneficiario_MPE> ConvertAPrestacionBeneficiarioOT(decimal codPrestacion, List<object> listobjeto, string tipo)
        {
            List<PrestacionOTBeneficiario_MPE> listado = new List<PrestacionOTBeneficiario_MPE>();
            PrestacionOTBeneficiario_MPE ben_pre;
            BeneficiarioPrestacion_M_TO ben;
            if (tipo == "CES")
            {
                // Member access on dynamic is resolved at run time. An item lacking
                // BeneficiarioEducacion or any named member, or whose nested object is null,
                // throws when that line runs. A value whose type can't convert to the target
                // property also throws.
                foreach (dynamic item in listobjeto)
                {
                    // This conversion throws InvalidCastException for an item that isn't a
                    // BeneficiarioPrestacion_M_TO, so every CES item must be of that type.
                    ben = (BeneficiarioPrestacion_M_TO)item;
                    ben_pre = new PrestacionOTBeneficiario_MPE();
                    ben_pre.CODPRESTACION = codPrestacion;
                    ben_pre.NOMBRECOMPLETO = item.BeneficiarioEducacion.NOMBRECOMPLETO;
                    ben_pre.CODTIPODOCUMENTO = item.BeneficiarioEducacion.CODTIPODOCUMENTO;
                    ben_pre.NUMDOCUMENTO = item.BeneficiarioEducacion.NUMDOCUMENTO;
                    ben_pre.CODPARENTESCO = item.BeneficiarioEducacion.CODPARENTESCO;
                    ben_pre.FECHANACIMIENTO = item.BeneficiarioEducacion.FECHANACIMIENTO;
                    ben_pre.EDAD = item.BeneficiarioEducacion.EDAD;
                    // The reference payment percentage comes from PORCENTAJE here, while the PEN
                    // and AUX branches read PORCENTAJEPAGO.
                    ben_pre.PORCENTAJEPAGOREF = item.BeneficiarioEducacion.PORCENTAJE;
                    ben_pre.ESPREVIO = "S";
                    listado.Add(ben_pre);
                }
            }
            if (tipo == "PEN")
            {
                foreach (dynamic item in listobjeto)
                {
                    ben_pre = new PrestacionOTBeneficiario_MPE();
                    ben_pre.CODPRESTACION = codPrestacion;
                    // PEN copies the widest field set from the nested PensionBeneficiario: the
                    // split name parts, contact data, disability data, the full RPTE block and
                    // SUSPENDIDO.
                    ben_pre.NOMBRECOMPLETO = item.PensionBeneficiario.NOMBRECOMPLETO;
                    ben_pre.NOMBRE1 = item.PensionBeneficiario.NOMBRE1;
                    ben_pre.NOMBRE2 = item.PensionBeneficiario.NOMBRE2;
                    ben_pre.APELLIDO1 = item.PensionBeneficiario.APELLIDO1;
                    ben_pre.APELLIDO2 = item.PensionBeneficiario.APELLIDO2;
                    ben_pre.CODTIPODOCUMENTO = item.PensionBeneficiario.CODTIPODOCUMENTO;
                    ben_pre.NUMDOCUMENTO = item.PensionBeneficiario.NUMDOCUMENTO;
                    ben_pre.CODPARENTESCO = item.PensionBeneficiario.CODPARENTESCO;
                    ben_pre.FECHANACIMIENTO = item.PensionBeneficiario.FECHANACIMIENTO;
                    ben_pre.EDAD = item.PensionBeneficiario.EDAD;
                    ben_pre.PORCENTAJEPAGOREF = item.PensionBeneficiario.PORCENTAJEPAGO;
                    ben_pre.DIRECCION = item.PensionBeneficiario.DIRECCION;
                    ben_pre.CODCIUDAD = item.PensionBeneficiario.CODCIUDAD;
                    ben_pre.TELEFONO = item.PensionBeneficiario.TELEFONO;
                    ben_pre.EMAIL = item.PensionBeneficiario.EMAIL;
                    ben_pre.TIENEDISCAPACIDAD = item.PensionBeneficiario.TIENEDISCAPACIDAD;
                    ben_pre.PORCENTAJEINVALIDEZ = item.PensionBeneficiario.PORCENTAJEINVALIDEZ;
                    ben_pre.RPTECODTIPODOCUMENTO = item.PensionBeneficiario.RPTECODTIPODOCUMENTO;
                    ben_pre.RPTENUMDOCUMENTO = item.PensionBeneficiario.RPTENUMDOCUMENTO;
                    ben_pre.RPTENOMBRECOMPLETO = item.PensionBeneficiario.RPTENOMBRECOMPLETO;
                    ben_pre.RPTEAPELLIDO1 = item.PensionBeneficiario.RPTEAPELLIDO1;
                    ben_pre.RPTEAPELLIDO2 = item.PensionBeneficiario.RPTEAPELLIDO2;
                    ben_pre.RPTENOMBRE1 = item.PensionBeneficiario.RPTENOMBRE1;
                    ben_pre.RPTENOMBRE2 = item.PensionBeneficiario.RPTENOMBRE2;
                    ben_pre.RPTEDIRECCION = item.PensionBeneficiario.RPTEDIRECCION;
                    ben_pre.RPTECODCIUDAD = item.PensionBeneficiario.RPTECODCIUDAD;
                    ben_pre.RPTETELEFONO = item.PensionBeneficiario.RPTETELEFONO;
                    ben_pre.RPTEEMAIL = item.PensionBeneficiario.RPTEEMAIL;
                    ben_pre.RPTERELACION = item.PensionBeneficiario.RPTERELACION;
                    ben_pre.SUSPENDIDO = item.PensionBeneficiario.SUSPENDIDO;
                    ben_pre.ESPREVIO = "S";
                    listado.Add(ben_pre);
                }
            }

            if (tipo == "AUX")
            {
                foreach (dynamic item in listobjeto)
                {
                    ben_pre = new PrestacionOTBeneficiario_MPE();
                    ben_pre.CODPRESTACION = codPrestacion;
                    // AUX reads every field straight off the item rather than through a nested
                    // object. It copies the names and the RPTE block but none of the beneficiary's
                    // own address, contact, disability or SUSPENDIDO values.
                    ben_pre.NOMBRECOMPLETO = item.NOMBRECOMPLETO;
                    ben_pre.NOMBRE1 = item.NOMBRE1;
                    ben_pre.NOMBRE2 = item.NOMBRE2;
                    ben_pre.APELLIDO1 = item.APELLIDO1;
                    ben_pre.APELLIDO2 = item.APELLIDO2;
                    ben_pre.CODTIPODOCUMENTO = item.CODTIPODOCUMENTO;
                    ben_pre.NUMDOCUMENTO = item.NUMDOCUMENTO;
                    ben_pre.CODPARENTESCO = item.CODPARENTESCO;
                    ben_pre.FECHANACIMIENTO = item.FECHANACIMIENTO;
                    ben_pre.EDAD = item.EDAD;
                    ben_pre.PORCENTAJEPAGOREF = item.PORCENTAJEPAGO;
                    ben_pre.RPTECODTIPODOCUMENTO = item.RPTECODTIPODOCUMENTO;
                    ben_pre.RPTENUMDOCUMENTO = item.RPTENUMDOCUMENTO;
                    ben_pre.RPTENOMBRECOMPLETO = item.RPTENOMBRECOMPLETO;
                    ben_pre.RPTEAPELLIDO1 = item.RPTEAPELLIDO1;
                    ben_pre.RPTEAPELLIDO2 = item.RPTEAPELLIDO2;
                    ben_pre.RPTENOMBRE1 = item.RPTENOMBRE1;
                    ben_pre.RPTENOMBRE2 = item.RPTENOMBRE2;
                    ben_pre.RPTEDIRECCION = item.RPTEDIRECCION;
                    ben_pre.RPTECODCIUDAD = item.RPTECODCIUDAD;
                    ben_pre.RPTETELEFONO = item.RPTETELEFONO;
                    ben_pre.RPTEEMAIL = item.RPTEEMAIL;
                    ben_pre.RPTERELACION = item.RPTERELACION;
                    ben_pre.ESPREVIO = "S";
                    listado.Add(ben_pre);
                }
            }

            // For example, tipo "PEN" with codPrestacion 10 and three items gives three rows, each
            // with CODPRESTACION 10 and ESPREVIO "S".
            return listado;
        }
    }
}
