/*
 * Geometry helpers for drawing link lines between entities and corner points on the board.
 * GetLigacoesPossiveisEntreDoisObjetos picks the model link types allowed between two entities.
 * CalcularPontosDaLigacao builds a unit direction vector and its perpendicular from the two
 * endpoints and moves points along them with CalcularPontoParaAngulacao. It returns a six-point
 * path and places the link's label as a side effect. The line-equation helpers find where two
 * lines given by point and slope cross.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class LigacaoVisualHelper
    {
        public static List<LigacaoModelo> GetLigacoesPossiveisEntreDoisObjetos(Entidade entidadeOrigem, Entidade entidadeDestino)
        {
            // A link type matches when its allowed origin names contain one entity's model name
            // and its allowed destination names contain the other's, in either order; a type
            // allowing X to Y therefore matches both the pair (X, Y) and the pair (Y, X).
            return App.Modelo.Ligacoes.Where(lig => (lig.EntidadesDe.Any(ent => ent == entidadeOrigem.EntidadeModelo.Nome) && lig.EntidadesPara.Any(ent => ent == entidadeDestino.EntidadeModelo.Nome)) || (lig.EntidadesDe.Any(ent => ent == entidadeDestino.EntidadeModelo.Nome) && lig.EntidadesPara.Any(ent => ent == entidadeOrigem.EntidadeModelo.Nome))).ToList();
        }

        /// <summary>
        /// Every branch below adds exactly six points, repeating points where needed, so callers
        /// always get a list of that length; the method also writes EtiquetaVisual.PosicaoTopLeft.
        /// </summary>
        public static List<Point> CalcularPontosDaLigacao(LigacaoVisual ligacaoVisual, Point PontoInicial, TipoObjeto tipoObjetoInicial, Point PontoFinal, TipoObjeto tipoObjetoFinal)
        {
            double distanciaSetaInicial = 0;
            double distanciaSetaFinal = 0;
            // Arrow offset example: with Espessura 3 the offset is (3 + 3 / 1.5) * 2 = 10 pixels;
            // an end with no arrow keeps an offset of 0.
            if (ligacaoVisual.DesenharSetaA())
            {
                distanciaSetaInicial = (3 + ligacaoVisual.Ligacao.Espessura / 1.5) * 2; //deslocamento calculado em pixels da origem até a inicio da seta
            }
            if (ligacaoVisual.DesenharSetaB())
            {
                distanciaSetaFinal = (3 + ligacaoVisual.Ligacao.Espessura / 1.5) * 2;
            }

            // The direction runs from PontoInicial to PontoFinal. The perpendicular is the unit
            // vector rotated, so both offsets scale with the given distances. If the endpoints
            // coincide, both vectors stay (0,0) and every computed point collapses onto its base
            // point.
            Point vetorDiretor = CalcularVetorDiretor(PontoInicial, PontoFinal);
            Point vetorDiretorUnitario = CalcularVetorDiretorUnitario(vetorDiretor);
            Point vetorDiretorOrtogonal = CalcularVetorDiretorOrtogonal(vetorDiretorUnitario);

            List<Point> pontos_retorno = new List<Point>();

            double distancia = Distancia(PontoInicial, PontoFinal);
            // When the endpoints are closer than twice the configured gap, half their distance is
            // used so the A and B bend points meet at the midpoint instead of crossing: distance
            // 30 with a gap of 20 gives 15, while distance 100 gives 20.
            double distanciaDasEntidades = distancia < ligacaoVisual.DistanciaDasEntidades * 2 ? distancia / 2 : ligacaoVisual.DistanciaDasEntidades;

            //os "point" sem dar call diretamente no método representa que dos 6 pontos de referencia, ele tem uma angulação em relação ao outro
            Point anguladoA1 = CalcularPontoParaAngulacao(PontoInicial, vetorDiretorUnitario, distanciaDasEntidades);
            // B points are measured backwards from PontoFinal by negating the distance, so A and B
            // points both move toward the middle of the line.
            Point anguladoB1 = CalcularPontoParaAngulacao(PontoFinal, vetorDiretorUnitario, distanciaDasEntidades * -1);
            Point anguladoA2 = CalcularPontoParaAngulacao(PontoInicial, vetorDiretorUnitario, distanciaDasEntidades + distanciaSetaInicial);
            Point anguladoB2 = CalcularPontoParaAngulacao(PontoFinal, vetorDiretorUnitario, (distanciaDasEntidades + distanciaSetaFinal) * -1);

            // Each bend point is pushed sideways by DistanciaEntreAsLinhasReal along the
            // perpendicular.
            Point foraA1 = CalcularPontoParaAngulacao(anguladoA1, vetorDiretorOrtogonal, ligacaoVisual.DistanciaEntreAsLinhasReal);
            Point foraB1 = CalcularPontoParaAngulacao(anguladoB1, vetorDiretorOrtogonal, ligacaoVisual.DistanciaEntreAsLinhasReal);
            Point foraA2 = CalcularPontoParaAngulacao(anguladoA2, vetorDiretorOrtogonal, ligacaoVisual.DistanciaEntreAsLinhasReal);
            Point foraB2 = CalcularPontoParaAngulacao(anguladoB2, vetorDiretorOrtogonal, ligacaoVisual.DistanciaEntreAsLinhasReal);

            // Min plus half the absolute difference is the midpoint of foraA1 and foraB1;
            // subtracting half the formatted text's width and height centers the label on that
            // midpoint.
            ligacaoVisual.EtiquetaVisual.PosicaoTopLeft =
                new Point
                {
                    X = Math.Min(foraA1.X, foraB1.X) + Math.Abs(foraA1.X - foraB1.X) / 2 - ligacaoVisual.EtiquetaVisual.TextoFormatado.Width / 2,
                    Y = Math.Min(foraA1.Y, foraB1.Y) + Math.Abs(foraA1.Y - foraB1.Y) / 2 - ligacaoVisual.EtiquetaVisual.TextoFormatado.Height / 2,
                };

            // With a single link, entity ends start one arrow offset inside the endpoint, and the
            // path runs straight through foraA1 and foraB1. Each of those points is added twice to
            // keep the count at six.
            if (ligacaoVisual.UnicaLigacaoEntreAeB)
            {
                // Only entity ends get the arrow offset; corner ends use the raw point.
                if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Entidade)
                {
                    pontos_retorno.Add(CalcularPontoParaAngulacao(PontoInicial, vetorDiretorUnitario, distanciaSetaInicial));

                    pontos_retorno.Add(foraA1);
                    pontos_retorno.Add(foraA1);

                    pontos_retorno.Add(foraB1);
                    pontos_retorno.Add(foraB1);

                    pontos_retorno.Add(CalcularPontoParaAngulacao(PontoFinal, vetorDiretorUnitario, distanciaSetaFinal * -1));
                }
                else if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Canto)
                {

                    // A corner end uses its raw point, repeated three times, with no arrow offset
                    // and no bend.
                    pontos_retorno.Add(CalcularPontoParaAngulacao(PontoInicial, vetorDiretorUnitario, distanciaSetaInicial));

                    pontos_retorno.Add(foraA1);//A1 = ponto que nasce da entidadeA
                    pontos_retorno.Add(foraA1);//A1 = ponto que nasce da entidadeA

                    pontos_retorno.Add(PontoFinal);//ponto perto da LinkDatabase
                    pontos_retorno.Add(PontoFinal);//ponto perto da LinkDatabase
                    pontos_retorno.Add(PontoFinal);//ponto perto da LinkDatabase
                }
                else if (tipoObjetoInicial == TipoObjeto.Canto && tipoObjetoFinal == TipoObjeto.Entidade)
                {
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject

                    pontos_retorno.Add(foraB1);//B1 PONTO que nasce da entidadeB
                    pontos_retorno.Add(foraB1);//B1 PONTO que nasce da entidadeB

                    pontos_retorno.Add(CalcularPontoParaAngulacao(PontoFinal, vetorDiretorUnitario, distanciaSetaFinal * -1));
                }
                else
                {
                    // This branch covers every remaining combination, including corner to corner,
                    // as a straight segment of repeated endpoints.
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject
                    pontos_retorno.Add(PontoInicial);//ponto perto da LinkObject

                    pontos_retorno.Add(PontoFinal);
                    pontos_retorno.Add(PontoFinal);
                    pontos_retorno.Add(PontoFinal);
                }
            }
            else //Se tem mais de uma ligação entre A e B
            {
                //há 3 pontos para uma só direção: inicial antes da seta, ponto onde há uma leve angulação, ponto onde a angulação termina e volta paralela ao ponto anterior

                if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Entidade)
                {
                    // Entity to entity with several links: start, bend at foraA1, past the arrow
                    // offset at foraA2, then mirrored through foraB2 and foraB1 to the end.
                    pontos_retorno.Add(PontoInicial);
                    pontos_retorno.Add(foraA1);
                    pontos_retorno.Add(foraA2);
                    pontos_retorno.Add(foraB2);
                    pontos_retorno.Add(foraB1);
                    pontos_retorno.Add(PontoFinal);
                }
                else if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Canto)
                {
                    pontos_retorno.Add(PontoInicial);
                    pontos_retorno.Add(foraA1);
                    pontos_retorno.Add(foraA2);
                    pontos_retorno.Add(PontoFinal);
                    pontos_retorno.Add(PontoFinal);
                    pontos_retorno.Add(PontoFinal);
                }
                else if (tipoObjetoInicial == TipoObjeto.Canto && tipoObjetoFinal == TipoObjeto.Entidade)
                {
                    pontos_retorno.Add(PontoInicial);//perto da LinkDataBase
                    pontos_retorno.Add(PontoInicial);//perto da LinkDataBase
                    pontos_retorno.Add(PontoInicial);//perto da LinkDataBase
                    pontos_retorno.Add(foraB2);
                    pontos_retorno.Add(foraB1);
                    pontos_retorno.Add(PontoFinal);
                }
                else//LinkedLinkDatabase e LinkedLinkDatabase
                {
                    //pelo que importa, se os dois não são LinkedObject, tanto faz aqui em termo de desenho
                    pontos_retorno.Add(PontoInicial); //perto do LinkDataBase
                    pontos_retorno.Add(PontoInicial); //perto do LinkDataBase
                    pontos_retorno.Add(PontoInicial); //perto do LinkDataBase
                    pontos_retorno.Add(PontoFinal);//perto do LinkDataBase
                    pontos_retorno.Add(PontoFinal);//perto do LinkDataBase
                    pontos_retorno.Add(PontoFinal);//perto do LinkDataBase
                }
            }
            // The list is rebuilt on every call; none of the points above are stored here.
            return pontos_retorno;
        }

        public static Point CalcularVetorDiretor(Point pontoA, Point pontoB)
        {
            Point pontoReferencia = new Point();
            pontoReferencia.X = pontoB.X - pontoA.X;
            pontoReferencia.Y = pontoB.Y - pontoA.Y;
            return pontoReferencia;
        }

        /// <summary>
        /// Divides by the length, so (3,4) gives (0.6, 0.8); a zero-length vector is returned as
        /// (0,0) to avoid dividing by zero.
        /// </summary>
        public static Point CalcularVetorDiretorUnitario(Point vetorDiretor)
        {
            Point vetorDiretorUnitario = new Point();
            double modulo = Math.Sqrt(Math.Pow(vetorDiretor.X, 2) + Math.Pow(vetorDiretor.Y, 2));
            if (modulo != 0)
            {
                vetorDiretorUnitario.X = vetorDiretor.X / modulo;
                vetorDiretorUnitario.Y = vetorDiretor.Y / modulo;
            }
            else
            {
                vetorDiretorUnitario.X = vetorDiretor.X;
                vetorDiretorUnitario.Y = vetorDiretor.Y;
            }

            return vetorDiretorUnitario;
        }

        /// <summary>
        /// Moves the point by distancia along the vector; a negative distance moves it backwards.
        /// </summary>
        internal static Point CalcularPontoParaAngulacao(Point pontoInicial, Point vetorDiretorUnitario, double distancia)
        {
            Point p = new Point();
            p.X = pontoInicial.X + distancia * vetorDiretorUnitario.X;
            p.Y = pontoInicial.Y + distancia * vetorDiretorUnitario.Y;
            return p;
        }

        /// <summary>
        /// Rotates the vector a quarter turn by mapping (x, y) to (y, -x), so (0.6, 0.8) becomes
        /// (0.8, -0.6) with the same length.
        /// </summary>
        public static Point CalcularVetorDiretorOrtogonal(Point pontoParaAngulacao)
        {
            Point vetorOrtogonal = new Point();
            vetorOrtogonal.X = pontoParaAngulacao.Y;
            vetorOrtogonal.Y = pontoParaAngulacao.X * -1;
            return vetorOrtogonal;
        }

        /// <summary>
        /// Searches only EntidadeVisualA's link list and keeps links joining the same two visual
        /// entities in either orientation.
        /// </summary>
        public static List<LigacaoVisual> GetLigacoesMesmasEntidades(LigacaoVisual ligacaoReferencia)
        {
            //      |    ->    | = mesma ligação
            //      |    <-    |
            return ligacaoReferencia.EntidadeVisualA.LigacoesVisuais.Where(lig => (lig.EntidadeVisualA == ligacaoReferencia.EntidadeVisualA && lig.EntidadeVisualB == ligacaoReferencia.EntidadeVisualB) || (lig.EntidadeVisualA == ligacaoReferencia.EntidadeVisualB && lig.EntidadeVisualB == ligacaoReferencia.EntidadeVisualA)).ToList();
        }

        /// <summary>
        /// The coefficients describe A·y + B·x + C = 0 with A fixed at 1, which is y = m·x + (y0 −
        /// m·x0) rearranged; GetPontoInterseccaoDasRetas solves y from them as −(B·x + C) / A.
        /// </summary>
        public static (double A, double B, double C) GetEquacaoDaReta(Point pontoReferencia, double coeficienteAngular)
        {
            double A = 1;
            double B = (coeficienteAngular * -1);
            double C = ((coeficienteAngular * pontoReferencia.X) - pontoReferencia.Y);
            return (A, B, C);
        }

        /// <summary>
        /// Adding the second equation scaled by fator cancels y and leaves x. For example, slope 1
        /// through (0,0) and slope −1 through (0,2) give B1 = −1, C1 = 0, B2 = 1, C2 = −2, so px =
        /// −(0 + 2) / (−2) = 1 and py = 1. Equal slopes make the x denominator zero, and double
        /// division then yields infinity or NaN.
        /// </summary>
        public static Point GetPontoInterseccaoDasRetas(Point pontoA_Canto, double coeficienteAngularA_Canto, Point pontoCanto_B, double coeficienteAngularCanto_B)
        {
            var (A1, B1, C1) = GetEquacaoDaReta(pontoA_Canto, coeficienteAngularA_Canto);
            var (A2, B2, C2) = GetEquacaoDaReta(pontoCanto_B, coeficienteAngularCanto_B);
            var fator = (-1 * A1) / A2;
            double px = ((-1 * (C1 + C2 * fator)) / (B1 + B2 * fator));
            double py = ((-1 * ((B1 * px) + C1)) / A1);
            Point pontoIntersecao = new Point(px, py);
            return pontoIntersecao;
        }

        /// <summary>
        /// Retorna a distancia entre 2 pontos no sistema cartesiano
        /// </summary>
        /// <param name="pontoA"></param>
        /// <param name="pontoB"></param>
        /// <returns></returns>
        public static double Distancia(Point pontoA, Point pontoB)
        {
            // For example, (0,0) and (3,4) are 5 apart.
            return Math.Sqrt(Math.Pow(pontoB.X - pontoA.X, 2) + Math.Pow(pontoB.Y - pontoA.Y, 2));
        }
    }
}
