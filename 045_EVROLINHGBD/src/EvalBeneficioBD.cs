using System;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Clase base de datos para la evaluación del disfrute de beneficios
    /// </summary>
    public class EvalBeneficioBD : BaseBD
    {
        #region Constructores

        /// <inheritdoc />
        /// <summary>
        /// Constructor base de datos evaluación de beneficios, obliga el default constructor
        /// </summary>
        /// <param name="MotorBD">Motor de conexión.</param>
        public EvalBeneficioBD(Motor MotorBD)
            : base(MotorBD)
        { }
        #endregion

        /// <summary>
        /// Determina si existe un Disfrute de Beneficio en una fecha específica
        /// Si hay alguno retorna S
        /// </summary>
        /// <param name="NumVinculacion">Numero de la Vinculacion</param>
        /// <param name="CodBeneficio">Código del beneficio</param>
        /// <param name="fechaCorte">Fecha de corte en que se revisa el Disfrute de beneficio</param>
        /// <param name="secBeneficioDisfrute">Secuncia de disfrute que se omite para la busqueda</param>
        /// <returns>Retorna N si no hay ningún disfrute en la fecha revisada.</returns>
        /// <example>string Resultado = new EvalBeneficioBD(Motor).DisfruteBeneficioFecha(NumVinculacion, CodBeneficio, fechaCorte)</example>
        public string DisfruteBeneficioFecha(decimal NumVinculacion, string CodBeneficio, DateTime fechaCorte, decimal secBeneficioDisfrute)
        {
            using (var ConexionBD = Motor.CrearConnection())
            {
                using (var ComandoBd = Motor.CrearCommand(ConexionBD))
                {
                    // Answers 'S' when another enjoyment of the same benefit exists for the link,
                    // on a benefit with novelty type 'P', that started on or before the cut date
                    // and had not ended by it. A null FECHAFINDISFRUTE counts as still running.
                    // The end date is exclusive, so a period ending exactly on the cut date does
                    // not match. The given sequence is left out so a record does not match itself.
                    // FechaCorte is bound once and referenced again by name.
                    ComandoBd.CommandText = " select 'S' from beneficiodisfrute_tbe bd, beneficio_tbe b "
                        + " where b.codbeneficio = bd.codbeneficio and b.tiponovedad = 'P' "
                        + " and bd.NUMVINCULACION = " + Motor.CrearParam(ComandoBd, "NumVinculaciom", NumVinculacion)
                        + " and bd.codbeneficio = " + Motor.CrearParam(ComandoBd, "CodBeneficio", CodBeneficio)
                        + " and bd.secbeneficiodisfrute <> " + Motor.CrearParam(ComandoBd, "SecBeneficioDisfrute", secBeneficioDisfrute)
                        + " and bd.fechaocurrencia <= " + Motor.CrearParam(ComandoBd, "FechaCorte", fechaCorte)
                        + " and (bd.fechafindisfrute > " + Motor.NombreParam("FechaCorte") + " or bd.fechafindisfrute is null)";

                    // "N" is the result when the query yields no row.
                    return Motor.LeerEscalar(ComandoBd, "N").ToString();
                }
            }
        }

        //Sobrecarga para los casos en que la secuencia no se tenga en cuenta
        public string DisfruteBeneficioFecha(decimal NumVinculacion, string CodBeneficio, DateTime fechaCorte)
        {
            using (var ConexionBD = Motor.CrearConnection())
            {
                using (var ComandoBd = Motor.CrearCommand(ConexionBD))
                {
                    // Same check as the overload above, but every sequence counts, including the
                    // record being evaluated.
                    ComandoBd.CommandText = " select 'S' from beneficiodisfrute_tbe bd, beneficio_tbe b "
                        + " where b.codbeneficio = bd.codbeneficio and b.tiponovedad = 'P' "
                        + " and bd.NUMVINCULACION = " + Motor.CrearParam(ComandoBd, "NumVinculaciom", NumVinculacion)
                        + " and bd.codbeneficio = " + Motor.CrearParam(ComandoBd, "CodBeneficio", CodBeneficio)
                        + " and bd.fechaocurrencia <= " + Motor.CrearParam(ComandoBd, "FechaCorte", fechaCorte)
                        + " and (bd.fechafindisfrute > " + Motor.NombreParam("FechaCorte") + " or bd.fechafindisfrute is null)";

                    return Motor.LeerEscalar(ComandoBd, "N").ToString();
                }
            }
        }
    }
}
