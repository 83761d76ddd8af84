/*
 * Turns a list of untyped beneficiary records into PrestacionOTBeneficiario entries for one
 * prestacion, choosing how to read each record from the tipo code. "CES" items are cast to
 * BeneficiarioPrestacion_M and read through BeneficiarioEducacion. "PEN" items are read
 * dynamically through a nested PensionBeneficiario, and "AUX" items are read dynamically from
 * their own top-level properties. Each entry gets the given codPrestacion and ESPREVIO set to "S",
 * and its fields ending in REF are filled from the same source values as the plain fields. The
 * result keeps the input order, one entry per input item.
 */
using System.Collections.Generic;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using BeneficiarioPrestacion_M = FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc: EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// tipo is compared with ==, so matching is exact and case-sensitive. Any other value,
        /// including null, skips every branch and returns an empty list without reading listobjeto,
        /// so a null listobjeto throws NullReferenceException only when tipo matches a branch.
        /// </summary>
        public List<PrestacionOTBeneficiario> ConvertAPrestacionBeneficiarioOT(decimal codPrestacion, List<object> listobjeto, string tipo)
        {
            List<PrestacionOTBeneficiario> listPrestacionBeneficiarioOT = new List<PrestacionOTBeneficiario> { };
            if (tipo == "CES")
            {
                // The foreach casts each element explicitly, so an element of any other type
                // raises InvalidCastException at runtime and stops the whole conversion.
                foreach (BeneficiarioPrestacion_M beneficiario in listobjeto)
                {
                    // Education entries carry only name, document, CODPARENTESCO, birth date and
                    // EDAD; PORCENTAJEPAGOREF is taken from the source PORCENTAJE property, and no
                    // other REF field is set in this branch.
                    listPrestacionBeneficiarioOT.Add(new PrestacionOTBeneficiario
                    {
                        CODPRESTACION = codPrestacion,
                        NOMBRECOMPLETO = beneficiario.BeneficiarioEducacion.NOMBRECOMPLETO,
                        CODTIPODOCUMENTO = beneficiario.BeneficiarioEducacion.CODTIPODOCUMENTO,
                        NUMDOCUMENTO = beneficiario.BeneficiarioEducacion.NUMDOCUMENTO,
                        CODPARENTESCO = beneficiario.BeneficiarioEducacion.CODPARENTESCO,
                        FECHANACIMIENTO = beneficiario.BeneficiarioEducacion.FECHANACIMIENTO,
                        EDAD = beneficiario.BeneficiarioEducacion.EDAD,
                        // datos de referente
                        PORCENTAJEPAGOREF = beneficiario.BeneficiarioEducacion.PORCENTAJE,
                        ESPREVIO = "S",
                    });
                }
            }
            if (tipo == "PEN")
            {
                // Elements are bound at runtime, so the compiler checks none of these member
                // names. An element without a PensionBeneficiario member, or missing any property
                // read below, throws a runtime binder exception when its entry is built.
                foreach (dynamic beneficiario in listobjeto)
                {
                    // Plain fields and their REF counterparts read the same source property, for
                    // example CODPARENTESCO and CODPARENTESCOREF, so a new entry starts with both
                    // equal. PORCENTAJEPAGOREF takes PORCENTAJEPAGO, and ULTIMAINCONSISTENCIA and
                    // NOTIENEDERECHO are copied only into REF fields.
                    listPrestacionBeneficiarioOT.Add(new PrestacionOTBeneficiario
                    {
                        CODPRESTACION = codPrestacion,
                        NOMBRECOMPLETO = beneficiario.PensionBeneficiario.NOMBRECOMPLETO,
                        NOMBRE1 = beneficiario.PensionBeneficiario.NOMBRE1,
                        NOMBRE2 = beneficiario.PensionBeneficiario.NOMBRE2,
                        APELLIDO1 = beneficiario.PensionBeneficiario.APELLIDO1,
                        APELLIDO2 = beneficiario.PensionBeneficiario.APELLIDO2,
                        CODTIPODOCUMENTO = beneficiario.PensionBeneficiario.CODTIPODOCUMENTO,
                        NUMDOCUMENTO = beneficiario.PensionBeneficiario.NUMDOCUMENTO,
                        CODPARENTESCO = beneficiario.PensionBeneficiario.CODPARENTESCO,
                        FECHANACIMIENTO = beneficiario.PensionBeneficiario.FECHANACIMIENTO,
                        EDAD = beneficiario.PensionBeneficiario.EDAD,
                        DIRECCION = beneficiario.PensionBeneficiario.DIRECCION,
                        EMAIL = beneficiario.PensionBeneficiario.EMAIL,
                        TELEFONO = beneficiario.PensionBeneficiario.TELEFONO,
                        CODCIUDAD = beneficiario.PensionBeneficiario.CODCIUDAD,
                        TIENEDISCAPACIDAD = beneficiario.PensionBeneficiario.TIENEDISCAPACIDAD,
                        PORCENTAJEINVALIDEZ = beneficiario.PensionBeneficiario.PORCENTAJEINVALIDEZ,
                        RPTECODTIPODOCUMENTO = beneficiario.PensionBeneficiario.RPTECODTIPODOCUMENTO,
                        RPTENUMDOCUMENTO = beneficiario.PensionBeneficiario.RPTENUMDOCUMENTO,
                        RPTENOMBRECOMPLETO = beneficiario.PensionBeneficiario.RPTENOMBRECOMPLETO,
                        RPTEAPELLIDO1 = beneficiario.PensionBeneficiario.RPTEAPELLIDO1,
                        RPTEAPELLIDO2 = beneficiario.PensionBeneficiario.RPTEAPELLIDO2,
                        RPTENOMBRE1 = beneficiario.PensionBeneficiario.RPTENOMBRE1,
                        RPTENOMBRE2 = beneficiario.PensionBeneficiario.RPTENOMBRE2,
                        RPTEDIRECCION = beneficiario.PensionBeneficiario.RPTEDIRECCION,
                        RPTECODCIUDAD = beneficiario.PensionBeneficiario.RPTECODCIUDAD,
                        RPTETELEFONO = beneficiario.PensionBeneficiario.RPTETELEFONO,
                        RPTEEMAIL = beneficiario.PensionBeneficiario.RPTEEMAIL,
                        RPTERELACION = beneficiario.PensionBeneficiario.RPTERELACION,
                        SUSPENDIDO = beneficiario.PensionBeneficiario.SUSPENDIDO,
                        ESPREVIO = "S",
                        // datos de referente
                        PORCENTAJEPAGOREF = beneficiario.PensionBeneficiario.PORCENTAJEPAGO,
                        CODPARENTESCOREF = beneficiario.PensionBeneficiario.CODPARENTESCO,
                        PORCENTAJEINVALIDEZREF = beneficiario.PensionBeneficiario.PORCENTAJEINVALIDEZ,
                        RPTECODTIPODOCUMENTOREF = beneficiario.PensionBeneficiario.RPTECODTIPODOCUMENTO,
                        RPTENUMDOCUMENTOREF = beneficiario.PensionBeneficiario.RPTENUMDOCUMENTO,
                        RPTENOMBRECOMPLETOREF = beneficiario.PensionBeneficiario.RPTENOMBRECOMPLETO,
                        SUSPENDIDOREF = beneficiario.PensionBeneficiario.SUSPENDIDO,
                        ULTIMAINCONSISTENCIAREF = beneficiario.PensionBeneficiario.ULTIMAINCONSISTENCIA,
                        NOTIENEDERECHOREF = beneficiario.PensionBeneficiario.NOTIENEDERECHO,
                    });
                }
            }
            if (tipo == "AUX")
            {
                // Unlike "PEN", these elements are read directly with no nested object, so each
                // source must expose every property below at its top level.
                foreach (dynamic beneficiario in listobjeto)
                {
                    // Compared with the pension branch, this one does not set DIRECCION, EMAIL,
                    // TELEFONO, CODCIUDAD, TIENEDISCAPACIDAD or the plain PORCENTAJEINVALIDEZ and
                    // SUSPENDIDO. The invalidity percentage and suspension reach the entry only
                    // through their REF fields.
                    listPrestacionBeneficiarioOT.Add(new PrestacionOTBeneficiario
                    {
                        CODPRESTACION = codPrestacion,
                        NOMBRECOMPLETO = beneficiario.NOMBRECOMPLETO,
                        NOMBRE1 = beneficiario.NOMBRE1,
                        NOMBRE2 = beneficiario.NOMBRE2,
                        APELLIDO1 = beneficiario.APELLIDO1,
                        APELLIDO2 = beneficiario.APELLIDO2,
                        CODTIPODOCUMENTO = beneficiario.CODTIPODOCUMENTO,
                        NUMDOCUMENTO = beneficiario.NUMDOCUMENTO,
                        CODPARENTESCO = beneficiario.CODPARENTESCO,
                        FECHANACIMIENTO = beneficiario.FECHANACIMIENTO,
                        EDAD = beneficiario.EDAD,
                        RPTECODTIPODOCUMENTO = beneficiario.RPTECODTIPODOCUMENTO,
                        RPTENUMDOCUMENTO = beneficiario.RPTENUMDOCUMENTO,
                        RPTENOMBRECOMPLETO = beneficiario.RPTENOMBRECOMPLETO,
                        RPTEAPELLIDO1 = beneficiario.RPTEAPELLIDO1,
                        RPTEAPELLIDO2 = beneficiario.RPTEAPELLIDO2,
                        RPTENOMBRE1 = beneficiario.RPTENOMBRE1,
                        RPTENOMBRE2 = beneficiario.RPTENOMBRE2,
                        RPTEDIRECCION = beneficiario.RPTEDIRECCION,
                        RPTECODCIUDAD = beneficiario.RPTECODCIUDAD,
                        RPTETELEFONO = beneficiario.RPTETELEFONO,
                        RPTEEMAIL = beneficiario.RPTEEMAIL,
                        RPTERELACION = beneficiario.RPTERELACION,
                        ESPREVIO = "S",
                        // datos de referente
                        PORCENTAJEPAGOREF = beneficiario.PORCENTAJEPAGO,
                        CODPARENTESCOREF = beneficiario.CODPARENTESCO,
                        PORCENTAJEINVALIDEZREF = beneficiario.PORCENTAJEINVALIDEZ,
                        RPTECODTIPODOCUMENTOREF = beneficiario.RPTECODTIPODOCUMENTO,
                        RPTENUMDOCUMENTOREF = beneficiario.RPTENUMDOCUMENTO,
                        RPTENOMBRECOMPLETOREF = beneficiario.RPTENOMBRECOMPLETO,
                        SUSPENDIDOREF = beneficiario.SUSPENDIDO,
                        ULTIMAINCONSISTENCIAREF = beneficiario.ULTIMAINCONSISTENCIA,
                        NOTIENEDERECHOREF = beneficiario.NOTIENEDERECHO,
                    });
                }
            }
            // The list is returned even when no branch ran, so an empty result can mean either an
            // unmatched tipo or an empty input list.
            return listPrestacionBeneficiarioOT;
        }
    }
}
