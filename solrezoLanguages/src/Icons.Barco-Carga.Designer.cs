namespace _solrezo.Languages
{
    internal partial class Icons
    {
        internal static string Barco_3D_png
        {
            get
            {
                return ResourceManager.GetString("Barco_3D.png", resourceCulture);
            }
        }

        internal static string Barco_Line_png
        {
            get
            {
                return ResourceManager.GetString("Barco_Line.png", resourceCulture);
            }
        }

        internal static string Barco_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Barco_Mono.png", resourceCulture);
            }
        }

        internal static string Barco1_2D_png
        {
            get
            {
                return ResourceManager.GetString("Barco1_2D.png", resourceCulture);
            }
        }

        internal static string Barco1_3D_png
        {
            get
            {
                return ResourceManager.GetString("Barco1_3D.png", resourceCulture);
            }
        }

        internal static string Barco1_Line_png
        {
            get
            {
                return ResourceManager.GetString("Barco1_Line.png", resourceCulture);
            }
        }

        internal static string Barco1_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Barco1_Mono.png", resourceCulture);
            }
        }

        internal static string Base_Militar_2D_png
        {
            get
            {
                return ResourceManager.GetString("Base_Militar_2D.png", resourceCulture);
            }
        }

        internal static string Base_Militar_3D_png
        {
            get
            {
                return ResourceManager.GetString("Base_Militar_3D.png", resourceCulture);
            }
        }

        internal static string Base_Militar_Line_png
        {
            get
            {
                return ResourceManager.GetString("Base_Militar_Line.png", resourceCulture);
            }
        }

        internal static string Base_Militar_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Base_Militar_Mono.png", resourceCulture);
            }
        }

        internal static string Bebada_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bebada_2D.png", resourceCulture);
            }
        }

        internal static string Bebada_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bebada_3D.png", resourceCulture);
            }
        }

        internal static string Bebada_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bebada_Line.png", resourceCulture);
            }
        }

        internal static string Bebada_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bebada_Mono.png", resourceCulture);
            }
        }

        internal static string Bebado_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bebado_2D.png", resourceCulture);
            }
        }

        internal static string Bebado_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bebado_3D.png", resourceCulture);
            }
        }

        internal static string Bebado_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bebado_Line.png", resourceCulture);
            }
        }

        internal static string Bebado_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bebado_Mono.png", resourceCulture);
            }
        }

        internal static string Bicicleta_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta_2D.png", resourceCulture);
            }
        }

        internal static string Bicicleta_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta_3D.png", resourceCulture);
            }
        }

        internal static string Bicicleta_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta_Line.png", resourceCulture);
            }
        }

        internal static string Bicicleta_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta_Mono.png", resourceCulture);
            }
        }

        internal static string Bicicleta1_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta1_2D.png", resourceCulture);
            }
        }

        internal static string Bicicleta1_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta1_3D.png", resourceCulture);
            }
        }

        internal static string Bicicleta1_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta1_Line.png", resourceCulture);
            }
        }

        internal static string Bicicleta1_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bicicleta1_Mono.png", resourceCulture);
            }
        }

        internal static string Binoculo_2D_png
        {
            get
            {
                return ResourceManager.GetString("Binoculo_2D.png", resourceCulture);
            }
        }

        internal static string Binoculo_3D_png
        {
            get
            {
                return ResourceManager.GetString("Binoculo_3D.png", resourceCulture);
            }
        }

        internal static string Binoculo_Line_png
        {
            get
            {
                return ResourceManager.GetString("Binoculo_Line.png", resourceCulture);
            }
        }

        internal static string Binoculo_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Binoculo_Mono.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas_2D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas_3D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas_Line.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas_Mono.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas2_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas2_2D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas2_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas2_3D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas2_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas2_Line.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas2_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas2_Mono.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas3_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas3_2D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas3_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas3_3D.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas3_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas3_Line.png", resourceCulture);
            }
        }

        internal static string Bloco_Notas3_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bloco_Notas3_Mono.png", resourceCulture);
            }
        }

        internal static string Bluetooth_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_2D.png", resourceCulture);
            }
        }

        internal static string Bluetooth_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_3D.png", resourceCulture);
            }
        }

        internal static string Bluetooth_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_Line.png", resourceCulture);
            }
        }

        internal static string Bluetooth_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bluetooth_Mono.png", resourceCulture);
            }
        }

        internal static string Boi_2D_png
        {
            get
            {
                return ResourceManager.GetString("Boi_2D.png", resourceCulture);
            }
        }

        internal static string Boi_3D_png
        {
            get
            {
                return ResourceManager.GetString("Boi_3D.png", resourceCulture);
            }
        }

        internal static string Boi_Line_png
        {
            get
            {
                return ResourceManager.GetString("Boi_Line.png", resourceCulture);
            }
        }

        internal static string Boi_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Boi_Mono.png", resourceCulture);
            }
        }

        internal static string Bola_2D_png
        {
            get
            {
                return ResourceManager.GetString("Bola_2D.png", resourceCulture);
            }
        }

        internal static string Bola_3D_png
        {
            get
            {
                return ResourceManager.GetString("Bola_3D.png", resourceCulture);
            }
        }

        internal static string Bola_Line_png
        {
            get
            {
                return ResourceManager.GetString("Bola_Line.png", resourceCulture);
            }
        }

        internal static string Bola_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Bola_Mono.png", resourceCulture);
            }
        }

        internal static string Boletim_Ocorrencia_2D_png
        {
            get
            {
                return ResourceManager.GetString("Boletim_Ocorrencia_2D.png", resourceCulture);
            }
        }

        internal static string Boletim_Ocorrencia_3D_png
        {
            get
            {
                return ResourceManager.GetString("Boletim_Ocorrencia_3D.png", resourceCulture);
            }
        }

        internal static string Boletim_Ocorrencia_Line_png
        {
            get
            {
                return ResourceManager.GetString("Boletim_Ocorrencia_Line.png", resourceCulture);
            }
        }

        internal static string Boletim_Ocorrencia_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Boletim_Ocorrencia_Mono.png", resourceCulture);
            }
        }

        internal static string Boleto_Bancario_2D_png
        {
            get
            {
                return ResourceManager.GetString("Boleto_Bancario_2D.png", resourceCulture);
            }
        }

        internal static string Boleto_Bancario_3D_png
        {
            get
            {
                return ResourceManager.GetString("Boleto_Bancario_3D.png", resourceCulture);
            }
        }

        internal static string Boleto_Bancario_Line_png
        {
            get
            {
                return ResourceManager.GetString("Boleto_Bancario_Line.png", resourceCulture);
            }
        }

        internal static string Boleto_Bancario_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Boleto_Bancario_Mono.png", resourceCulture);
            }
        }

        internal static string Borracha_2D_png
        {
            get
            {
                return ResourceManager.GetString("Borracha_2D.png", resourceCulture);
            }
        }

        internal static string Borracha_3D_png
        {
            get
            {
                return ResourceManager.GetString("Borracha_3D.png", resourceCulture);
            }
        }

        internal static string Borracha_Line_png
        {
            get
            {
                return ResourceManager.GetString("Borracha_Line.png", resourceCulture);
            }
        }

        internal static string Borracha_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Borracha_Mono.png", resourceCulture);
            }
        }

        internal static string Browser_2D_png
        {
            get
            {
                return ResourceManager.GetString("Browser_2D.png", resourceCulture);
            }
        }

        internal static string Browser_3D_png
        {
            get
            {
                return ResourceManager.GetString("Browser_3D.png", resourceCulture);
            }
        }

        internal static string Browser_Line_png
        {
            get
            {
                return ResourceManager.GetString("Browser_Line.png", resourceCulture);
            }
        }

        internal static string Browser_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Browser_Mono.png", resourceCulture);
            }
        }

        internal static string Cacetete_2D_png
        {
            get
            {
                return ResourceManager.GetString("Cacetete_2D.png", resourceCulture);
            }
        }

        internal static string Cacetete_3D_png
        {
            get
            {
                return ResourceManager.GetString("Cacetete_3D.png", resourceCulture);
            }
        }

        internal static string Cacetete_Line_png
        {
            get
            {
                return ResourceManager.GetString("Cacetete_Line.png", resourceCulture);
            }
        }

        internal static string Cacetete_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Cacetete_Mono.png", resourceCulture);
            }
        }

        internal static string Cachorro_2D_png
        {
            get
            {
                return ResourceManager.GetString("Cachorro_2D.png", resourceCulture);
            }
        }

        internal static string Cachorro_3D_png
        {
            get
            {
                return ResourceManager.GetString("Cachorro_3D.png", resourceCulture);
            }
        }

        internal static string Cachorro_Line_png
        {
            get
            {
                return ResourceManager.GetString("Cachorro_Line.png", resourceCulture);
            }
        }

        internal static string Cachorro_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Cachorro_Mono.png", resourceCulture);
            }
        }

        internal static string Cadeado_2D_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_2D.png", resourceCulture);
            }
        }

        internal static string Cadeado_3D_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_3D.png", resourceCulture);
            }
        }

        internal static string Cadeado_Aberto_2D_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Aberto_2D.png", resourceCulture);
            }
        }

        internal static string Cadeado_Aberto_3D_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Aberto_3D.png", resourceCulture);
            }
        }

        internal static string Cadeado_Aberto_Line_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Aberto_Line.png", resourceCulture);
            }
        }

        internal static string Cadeado_Aberto_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Aberto_Mono.png", resourceCulture);
            }
        }

        internal static string Cadeado_Line_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Line.png", resourceCulture);
            }
        }

        internal static string Cadeado_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Cadeado_Mono.png", resourceCulture);
            }
        }

        internal static string Caderno_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_2D.png", resourceCulture);
            }
        }

        internal static string Caderno_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_3D.png", resourceCulture);
            }
        }

        internal static string Caderno_Escrita_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Escrita_2D.png", resourceCulture);
            }
        }

        internal static string Caderno_Escrita_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Escrita_3D.png", resourceCulture);
            }
        }

        internal static string Caderno_Escrita_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Escrita_Line.png", resourceCulture);
            }
        }

        internal static string Caderno_Escrita_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Escrita_Mono.png", resourceCulture);
            }
        }

        internal static string Caderno_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Line.png", resourceCulture);
            }
        }

        internal static string Caderno_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caderno_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Aberta_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Aberta_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Aberta_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Aberta_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Aberta_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Aberta_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Aberta_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Aberta_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_de_municao_com_metralhadora_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_de_municao_com_metralhadora_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_de_municao_com_metralhadora_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_de_municao_com_metralhadora_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_de_municao_com_metralhadora_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_de_municao_com_metralhadora_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_de_municao_com_metralhadora_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_de_municao_com_metralhadora_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Eletronico_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Eletronico_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Eletronico_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Eletronico_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Eletronico_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Eletronico_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Eletronico_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Eletronico_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Explosivos_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Explosivos_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Explosivos_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Explosivos_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Explosivos_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Explosivos_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Explosivos_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Explosivos_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Fechada_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Fechada_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Fechada_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Fechada_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_granada_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_granada_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_granada_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_granada_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_granada_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_granada_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_granada_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_granada_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_metralhadora_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_metralhadora_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_metralhadora_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_metralhadora_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_metralhadora_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_metralhadora_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_fechada_com_metralhadora_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_fechada_com_metralhadora_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Fechada_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Fechada_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Fechada_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Fechada_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Objetos_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Objetos_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Objetos_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Objetos_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Objetos_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Objetos_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Objetos_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Objetos_Mono.png", resourceCulture);
            }
        }

        internal static string Caixa_Semiaberta_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Semiaberta_2D.png", resourceCulture);
            }
        }

        internal static string Caixa_Semiaberta_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Semiaberta_3D.png", resourceCulture);
            }
        }

        internal static string Caixa_Semiaberta_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Semiaberta_Line.png", resourceCulture);
            }
        }

        internal static string Caixa_Semiaberta_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caixa_Semiaberta_Mono.png", resourceCulture);
            }
        }

        internal static string CaixaMunicao_2D_png
        {
            get
            {
                return ResourceManager.GetString("CaixaMunicao_2D.png", resourceCulture);
            }
        }

        internal static string CaixaMunicao_3D_png
        {
            get
            {
                return ResourceManager.GetString("CaixaMunicao_3D.png", resourceCulture);
            }
        }

        internal static string CaixaMunicao_Line_png
        {
            get
            {
                return ResourceManager.GetString("CaixaMunicao_Line.png", resourceCulture);
            }
        }

        internal static string CaixaMunicao_Mono_png
        {
            get
            {
                return ResourceManager.GetString("CaixaMunicao_Mono.png", resourceCulture);
            }
        }

        internal static string Calculadora_2D_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora_2D.png", resourceCulture);
            }
        }

        internal static string Calculadora_3D_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora_3D.png", resourceCulture);
            }
        }

        internal static string Calculadora_Line_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora_Line.png", resourceCulture);
            }
        }

        internal static string Calculadora_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora_Mono.png", resourceCulture);
            }
        }

        internal static string Calculadora2_2D_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora2_2D.png", resourceCulture);
            }
        }

        internal static string Calculadora2_3D_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora2_3D.png", resourceCulture);
            }
        }

        internal static string Calculadora2_Line_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora2_Line.png", resourceCulture);
            }
        }

        internal static string Calculadora2_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Calculadora2_Mono.png", resourceCulture);
            }
        }

        internal static string Calcularora1_2D_png
        {
            get
            {
                return ResourceManager.GetString("Calcularora1_2D.png", resourceCulture);
            }
        }

        internal static string Calcularora1_3D_png
        {
            get
            {
                return ResourceManager.GetString("Calcularora1_3D.png", resourceCulture);
            }
        }

        internal static string Calcularora1_Line_png
        {
            get
            {
                return ResourceManager.GetString("Calcularora1_Line.png", resourceCulture);
            }
        }

        internal static string Calcularora1_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Calcularora1_Mono.png", resourceCulture);
            }
        }

        internal static string Calendario_2D_png
        {
            get
            {
                return ResourceManager.GetString("Calendario_2D.png", resourceCulture);
            }
        }

        internal static string Calendario_3D_png
        {
            get
            {
                return ResourceManager.GetString("Calendario_3D.png", resourceCulture);
            }
        }

        internal static string Calendario_Line_png
        {
            get
            {
                return ResourceManager.GetString("Calendario_Line.png", resourceCulture);
            }
        }

        internal static string Calendario_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Calendario_Mono.png", resourceCulture);
            }
        }

        internal static string Calendario2_2D_png
        {
            get
            {
                return ResourceManager.GetString("Calendario2_2D.png", resourceCulture);
            }
        }

        internal static string Calendario2_3D_png
        {
            get
            {
                return ResourceManager.GetString("Calendario2_3D.png", resourceCulture);
            }
        }

        internal static string Calendario2_Line_png
        {
            get
            {
                return ResourceManager.GetString("Calendario2_Line.png", resourceCulture);
            }
        }

        internal static string Calendario2_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Calendario2_Mono.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica_2D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica_2D.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica_3D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica_3D.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica_Line_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica_Line.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica_Mono.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica1_2D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica1_2D.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica1_3D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica1_3D.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica1_Line_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica1_Line.png", resourceCulture);
            }
        }

        internal static string Camera_Fotografica1_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Fotografica1_Mono.png", resourceCulture);
            }
        }

        internal static string Camera_Video_2D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Video_2D.png", resourceCulture);
            }
        }

        internal static string Camera_Video_3D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Video_3D.png", resourceCulture);
            }
        }

        internal static string Camera_Video_Line_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Video_Line.png", resourceCulture);
            }
        }

        internal static string Camera_Video_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Video_Mono.png", resourceCulture);
            }
        }

        internal static string Camera_Vigilancia_2D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Vigilancia_2D.png", resourceCulture);
            }
        }

        internal static string Camera_Vigilancia_3D_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Vigilancia_3D.png", resourceCulture);
            }
        }

        internal static string Camera_Vigilancia_Line_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Vigilancia_Line.png", resourceCulture);
            }
        }

        internal static string Camera_Vigilancia_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Camera_Vigilancia_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhao_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_2D.png", resourceCulture);
            }
        }

        internal static string Caminhao_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_3D.png", resourceCulture);
            }
        }

        internal static string Caminhao_Cavalo_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Cavalo_2D.png", resourceCulture);
            }
        }

        internal static string Caminhao_Cavalo_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Cavalo_3D.png", resourceCulture);
            }
        }

        internal static string Caminhao_Cavalo_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Cavalo_Line.png", resourceCulture);
            }
        }

        internal static string Caminhao_Cavalo_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Cavalo_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhao_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Line.png", resourceCulture);
            }
        }

        internal static string Caminhao_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhao_roubado_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_roubado_2D.png", resourceCulture);
            }
        }

        internal static string Caminhao_roubado_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_roubado_3D.png", resourceCulture);
            }
        }

        internal static string Caminhao_roubado_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_roubado_Line.png", resourceCulture);
            }
        }

        internal static string Caminhao_roubado_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhao_roubado_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhoneira_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneira_2D.png", resourceCulture);
            }
        }

        internal static string Caminhoneira_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneira_3D.png", resourceCulture);
            }
        }

        internal static string Caminhoneira_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneira_Line.png", resourceCulture);
            }
        }

        internal static string Caminhoneira_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneira_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhoneiro_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneiro_2D.png", resourceCulture);
            }
        }

        internal static string Caminhoneiro_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneiro_3D.png", resourceCulture);
            }
        }

        internal static string Caminhoneiro_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneiro_Line.png", resourceCulture);
            }
        }

        internal static string Caminhoneiro_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhoneiro_Mono.png", resourceCulture);
            }
        }

        internal static string Caminhonete_2D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhonete_2D.png", resourceCulture);
            }
        }

        internal static string Caminhonete_3D_png
        {
            get
            {
                return ResourceManager.GetString("Caminhonete_3D.png", resourceCulture);
            }
        }

        internal static string Caminhonete_Line_png
        {
            get
            {
                return ResourceManager.GetString("Caminhonete_Line.png", resourceCulture);
            }
        }

        internal static string Caminhonete_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Caminhonete_Mono.png", resourceCulture);
            }
        }

        internal static string Carga_roubada_homem_2D_png
        {
            get
            {
                return ResourceManager.GetString("Carga_roubada_homem_2D.png", resourceCulture);
            }
        }

        internal static string Carga_roubada_homem_3D_png
        {
            get
            {
                return ResourceManager.GetString("Carga_roubada_homem_3D.png", resourceCulture);
            }
        }

        internal static string Carga_roubada_homem_Line_png
        {
            get
            {
                return ResourceManager.GetString("Carga_roubada_homem_Line.png", resourceCulture);
            }
        }

        internal static string Carga_roubada_homem_Mono_png
        {
            get
            {
                return ResourceManager.GetString("Carga_roubada_homem_Mono.png", resourceCulture);
            }
        }

        internal static string Carga_roubada_mulher_2D_png
        {
            get
            {
                return ResourceManager.GetString("Carga_roubada_mulher_2D.png", resourceCulture);
            }
        }
    }
}
