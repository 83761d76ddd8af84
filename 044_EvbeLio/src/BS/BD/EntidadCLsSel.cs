/*
 * Fills a drop-down list with the distinct CodTercero values and their Entidad from ContratoG_TBS,
 * limited to contracts whose EstadoContractual is E or C. When configuration 100 reads "S", it
 * filters by the certificate's CodEmpresa; otherwise it filters by company 1.
 */
using EVROLIN.HG.BD;
using System;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class EntidadCLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public EntidadCLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ContratoG_TBS", "DISTINCT CodTercero", "Entidad",
                  "(EstadoContractual='E' OR EstadoContractual='C')  and " +
                  "CodEmpresa = " + (MotorBD.LeerConfiguracionPrincipal(100, "N").Equals("S") ?
                                        MotorBD.Certificado.CodEmpresa : 1).ToString(),
                  "Entidad DESC", false)
        {

            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
