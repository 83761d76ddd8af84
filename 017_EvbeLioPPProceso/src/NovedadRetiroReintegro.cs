/*
 * Describes a retirement or reinstatement event by its novelty code, document, date and retirement
 * cause. It is built by copying arguments or by mapping a Novedad_M or a Novedad_MFM.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.NTF.MD;
using System;

namespace EvbeLio.PP.Proceso
{
    public class NovedadRetiroReintegro
    {
        public string NoveltyCode { get; set; }
        public string DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DateNovelty { get; set; }
        public string RetirementCause { get; set; }

        /// <summary>
        /// Copies the five arguments unchanged.
        /// </summary>
        public static NovedadRetiroReintegro AgregarRetiroReintegro(string NoveltyCode, string DocumentType, string DocumentNumber, string DateNovelty, string RetirementCause)
        {
            NovedadRetiroReintegro retiroReintegro = new NovedadRetiroReintegro()
            {
                NoveltyCode = NoveltyCode,
                DocumentType = DocumentType,
                DocumentNumber = DocumentNumber,
                DateNovelty = DateNovelty,
                RetirementCause = RetirementCause
            };

            return retiroReintegro;
        }

        /// <summary>
        /// For tipoNovedad "2", the date comes from datosHosvital.FECHARETIRO and the cause is
        /// homologated from causaRetiro, so datosHosvital and its retirement date must be present
        /// or the build throws. For any other type, the date is today and the cause is empty. The
        /// novelty code is always homologated from tipoNovedad with the HOSVCONFIG table.
        /// </summary>
        public static NovedadRetiroReintegro AgregarRetiroReintegro(Novedad_M novedad, string tipoNovedad, 
                                                                    AliasNumeroDetPrc aliasNumeroDetPrc, string causaRetiro, 
                                                                    DatosHosvital datosHosvital = null)
        {
            NovedadRetiroReintegro retiroOretiroReintegro = new NovedadRetiroReintegro()
            {
                NoveltyCode = aliasNumeroDetPrc.Homologar("HOSVCONFIG", tipoNovedad),
                DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()),
                DocumentNumber = novedad.NUMERODOCUMENTO.ToString(),
                DateNovelty = tipoNovedad == "2" ? datosHosvital.FECHARETIRO.Value.ToString("dd/MM/yyyy") : DateTime.Now.ToString("dd/MM/yyyy"),
                RetirementCause = tipoNovedad == "2" ? aliasNumeroDetPrc.Homologar("HOSVCAUSARETHOM", causaRetiro): string.Empty,

            };

            return retiroOretiroReintegro;
        }
                

        /// <summary>
        /// Chooses the novelty code from the literal text: "Retiro" gives "12", "Reintegro" gives
        /// "15", and any other value gives an empty code. Whatever the type, the date is always
        /// today in the dd/MM/yyyy pattern and the cause is always "14".
        /// </summary>
        public static NovedadRetiroReintegro AgregarRetiroReintegro(FendaNo.Modelo.FM.Novedad_MFM novedad, string tipoNovedad,
                            AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            NovedadRetiroReintegro retiroOretiroReintegro = new NovedadRetiroReintegro()
            {
                NoveltyCode = tipoNovedad == "Retiro" ? "12" : (tipoNovedad == "Reintegro" ? "15" : ""),
                DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()),
                DocumentNumber = novedad.NUMERODOCUMENTO.ToString(),
                DateNovelty = DateTime.Now.ToString("dd/MM/yyyy"),
                RetirementCause = "14"
            };
            return retiroOretiroReintegro;
        }

    }
}
