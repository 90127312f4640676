namespace _solrezo.Languages {
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente com a opção /str,
    // ou recrie o projeto do VS.
    internal partial class Icons {
        
        internal static string Mulher_Saco_de_Dinheiro_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Saco_de_Dinheiro_3D.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Saco_de_Dinheiro_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Saco_de_Dinheiro_Line.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Saco_de_Dinheiro_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Saco_de_Dinheiro_Mono.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Viajante_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Viajante_2D.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Viajante_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Viajante_3D.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Viajante_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Viajante_Line.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Viajante_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Viajante_Mono.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Vigia_com_Arma_2D_png {
            get {
                return ResourceManager.GetString("Mulher_Vigia_com_Arma_2D.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Vigia_com_Arma_3D_png {
            get {
                return ResourceManager.GetString("Mulher_Vigia_com_Arma_3D.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Vigia_com_Arma_Line_png {
            get {
                return ResourceManager.GetString("Mulher_Vigia_com_Arma_Line.png", resourceCulture);
            }
        }
        
        internal static string Mulher_Vigia_com_Arma_Mono_png {
            get {
                return ResourceManager.GetString("Mulher_Vigia_com_Arma_Mono.png", resourceCulture);
            }
        }
        
        internal static string MulherPresaPlaca_2D_png {
            get {
                return ResourceManager.GetString("MulherPresaPlaca_2D.png", resourceCulture);
            }
        }
        
        internal static string MulherPresaPlaca_3D_png {
            get {
                return ResourceManager.GetString("MulherPresaPlaca_3D.png", resourceCulture);
            }
        }
        
        internal static string MulherPresaPlaca_Line_png {
            get {
                return ResourceManager.GetString("MulherPresaPlaca_Line.png", resourceCulture);
            }
        }
        
        internal static string MulherPresaPlaca_Mono_png {
            get {
                return ResourceManager.GetString("MulherPresaPlaca_Mono.png", resourceCulture);
            }
        }
        
        internal static string Municao_2D_png {
            get {
                return ResourceManager.GetString("Municao_2D.png", resourceCulture);
            }
        }
        
        internal static string Municao_3D_png {
            get {
                return ResourceManager.GetString("Municao_3D.png", resourceCulture);
            }
        }
        
        internal static string Municao_Line_png {
            get {
                return ResourceManager.GetString("Municao_Line.png", resourceCulture);
            }
        }
        
        internal static string Municao_Mono_png {
            get {
                return ResourceManager.GetString("Municao_Mono.png", resourceCulture);
            }
        }
        
        internal static string Navio_Carga_2D_png {
            get {
                return ResourceManager.GetString("Navio_Carga_2D.png", resourceCulture);
            }
        }
        
        internal static string Navio_Carga_3D_png {
            get {
                return ResourceManager.GetString("Navio_Carga_3D.png", resourceCulture);
            }
        }
        
        internal static string Navio_Carga_Line_png {
            get {
                return ResourceManager.GetString("Navio_Carga_Line.png", resourceCulture);
            }
        }
        
        internal static string Navio_Carga_Mono_png {
            get {
                return ResourceManager.GetString("Navio_Carga_Mono.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_2D_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_2D.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_3D_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_3D.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Eletronica_2D_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Eletronica_2D.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Eletronica_3D_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Eletronica_3D.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Eletronica_Line_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Eletronica_Line.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Eletronica_Mono_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Eletronica_Mono.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Line_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Line.png", resourceCulture);
            }
        }
        
        internal static string Nota_Fiscal_Mono_png {
            get {
                return ResourceManager.GetString("Nota_Fiscal_Mono.png", resourceCulture);
            }
        }
        
        internal static string Notebook_2D_png {
            get {
                return ResourceManager.GetString("Notebook_2D.png", resourceCulture);
            }
        }
        
        internal static string Notebook_3D_png {
            get {
                return ResourceManager.GetString("Notebook_3D.png", resourceCulture);
            }
        }
        
        internal static string Notebook_Line_png {
            get {
                return ResourceManager.GetString("Notebook_Line.png", resourceCulture);
            }
        }
        
        internal static string Notebook_Mono_png {
            get {
                return ResourceManager.GetString("Notebook_Mono.png", resourceCulture);
            }
        }
        
        internal static string Notebook1_2D_png {
            get {
                return ResourceManager.GetString("Notebook1_2D.png", resourceCulture);
            }
        }
        
        internal static string Notebook1_3D_png {
            get {
                return ResourceManager.GetString("Notebook1_3D.png", resourceCulture);
            }
        }
        
        internal static string Notebook1_Line_png {
            get {
                return ResourceManager.GetString("Notebook1_Line.png", resourceCulture);
            }
        }
        
        internal static string Notebook1_Mono_png {
            get {
                return ResourceManager.GetString("Notebook1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Nuvem_Armazenamento_2D_png {
            get {
                return ResourceManager.GetString("Nuvem_Armazenamento_2D.png", resourceCulture);
            }
        }
        
        internal static string Nuvem_Armazenamento_3D_png {
            get {
                return ResourceManager.GetString("Nuvem_Armazenamento_3D.png", resourceCulture);
            }
        }
        
        internal static string Nuvem_Armazenamento_Line_png {
            get {
                return ResourceManager.GetString("Nuvem_Armazenamento_Line.png", resourceCulture);
            }
        }
        
        internal static string Nuvem_Armazenamento_Mono_png {
            get {
                return ResourceManager.GetString("Nuvem_Armazenamento_Mono.png", resourceCulture);
            }
        }
        
        internal static string Objetos {
            get {
                return ResourceManager.GetString("Objetos", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_F_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_F_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_F_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_F_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_M_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_M_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_M_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Aeronautica_M_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Aeronautica_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_F_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_F_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_F_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_F_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_M_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_M_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_M_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Exercito_M_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Exercito_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_F_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_F_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_F_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_F_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_F_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_F_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_F_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_F_Mono.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_M_2D_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_M_2D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_M_3D_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_M_3D.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_M_Line_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_M_Line.png", resourceCulture);
            }
        }
        
        internal static string Oficial_Marinha_M_Mono_png {
            get {
                return ResourceManager.GetString("Oficial_Marinha_M_Mono.png", resourceCulture);
            }
        }
        
        internal static string Onibus_2D_png {
            get {
                return ResourceManager.GetString("Onibus_2D.png", resourceCulture);
            }
        }
        
        internal static string Onibus_3D_png {
            get {
                return ResourceManager.GetString("Onibus_3D.png", resourceCulture);
            }
        }
        
        internal static string Onibus_Line_png {
            get {
                return ResourceManager.GetString("Onibus_Line.png", resourceCulture);
            }
        }
        
        internal static string Onibus_Mono_png {
            get {
                return ResourceManager.GetString("Onibus_Mono.png", resourceCulture);
            }
        }
        
        internal static string Onibus1_2D_png {
            get {
                return ResourceManager.GetString("Onibus1_2D.png", resourceCulture);
            }
        }
        
        internal static string Onibus1_3D_png {
            get {
                return ResourceManager.GetString("Onibus1_3D.png", resourceCulture);
            }
        }
        
        internal static string Onibus1_Line_png {
            get {
                return ResourceManager.GetString("Onibus1_Line.png", resourceCulture);
            }
        }
        
        internal static string Onibus1_Mono_png {
            get {
                return ResourceManager.GetString("Onibus1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Ordem_Servico_2D_png {
            get {
                return ResourceManager.GetString("Ordem_Servico_2D.png", resourceCulture);
            }
        }
        
        internal static string Ordem_Servico_3D_png {
            get {
                return ResourceManager.GetString("Ordem_Servico_3D.png", resourceCulture);
            }
        }
        
        internal static string Ordem_Servico_Line_png {
            get {
                return ResourceManager.GetString("Ordem_Servico_Line.png", resourceCulture);
            }
        }
        
        internal static string Ordem_Servico_Mono_png {
            get {
                return ResourceManager.GetString("Ordem_Servico_Mono.png", resourceCulture);
            }
        }
        
        internal static string Organizacao_Criminosa_2D_png {
            get {
                return ResourceManager.GetString("Organizacao_Criminosa_2D.png", resourceCulture);
            }
        }
        
        internal static string Organizacao_Criminosa_3D_png {
            get {
                return ResourceManager.GetString("Organizacao_Criminosa_3D.png", resourceCulture);
            }
        }
        
        internal static string Organizacao_Criminosa_Line_png {
            get {
                return ResourceManager.GetString("Organizacao_Criminosa_Line.png", resourceCulture);
            }
        }
        
        internal static string Organizacao_Criminosa_Mono_png {
            get {
                return ResourceManager.GetString("Organizacao_Criminosa_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pacote_2D_png {
            get {
                return ResourceManager.GetString("Pacote_2D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_3D_png {
            get {
                return ResourceManager.GetString("Pacote_3D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Cigarro_2D_png {
            get {
                return ResourceManager.GetString("Pacote_Cigarro_2D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Cigarro_3D_png {
            get {
                return ResourceManager.GetString("Pacote_Cigarro_3D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Cigarro_Line_png {
            get {
                return ResourceManager.GetString("Pacote_Cigarro_Line.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Cigarro_Mono_png {
            get {
                return ResourceManager.GetString("Pacote_Cigarro_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Line_png {
            get {
                return ResourceManager.GetString("Pacote_Line.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Mono_png {
            get {
                return ResourceManager.GetString("Pacote_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Presente_2D_png {
            get {
                return ResourceManager.GetString("Pacote_Presente_2D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Presente_3D_png {
            get {
                return ResourceManager.GetString("Pacote_Presente_3D.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Presente_Line_png {
            get {
                return ResourceManager.GetString("Pacote_Presente_Line.png", resourceCulture);
            }
        }
        
        internal static string Pacote_Presente_Mono_png {
            get {
                return ResourceManager.GetString("Pacote_Presente_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pacotes_2D_png {
            get {
                return ResourceManager.GetString("Pacotes_2D.png", resourceCulture);
            }
        }
        
        internal static string Pacotes_3D_png {
            get {
                return ResourceManager.GetString("Pacotes_3D.png", resourceCulture);
            }
        }
        
        internal static string Pacotes_Line_png {
            get {
                return ResourceManager.GetString("Pacotes_Line.png", resourceCulture);
            }
        }
        
        internal static string Pacotes_Mono_png {
            get {
                return ResourceManager.GetString("Pacotes_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet_2D_png {
            get {
                return ResourceManager.GetString("Palet_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet_3D_png {
            get {
                return ResourceManager.GetString("Palet_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet_Line_png {
            get {
                return ResourceManager.GetString("Palet_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet_Mono_png {
            get {
                return ResourceManager.GetString("Palet_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet1_2D_png {
            get {
                return ResourceManager.GetString("Palet1_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet1_3D_png {
            get {
                return ResourceManager.GetString("Palet1_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet1_Line_png {
            get {
                return ResourceManager.GetString("Palet1_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet1_Mono_png {
            get {
                return ResourceManager.GetString("Palet1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet2_2D_png {
            get {
                return ResourceManager.GetString("Palet2_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet2_3D_png {
            get {
                return ResourceManager.GetString("Palet2_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet2_Line_png {
            get {
                return ResourceManager.GetString("Palet2_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet2_Mono_png {
            get {
                return ResourceManager.GetString("Palet2_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet3_2D_png {
            get {
                return ResourceManager.GetString("Palet3_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet3_3D_png {
            get {
                return ResourceManager.GetString("Palet3_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet3_Line_png {
            get {
                return ResourceManager.GetString("Palet3_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet3_Mono_png {
            get {
                return ResourceManager.GetString("Palet3_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet4_2D_png {
            get {
                return ResourceManager.GetString("Palet4_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet4_3D_png {
            get {
                return ResourceManager.GetString("Palet4_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet4_Line_png {
            get {
                return ResourceManager.GetString("Palet4_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet4_Mono_png {
            get {
                return ResourceManager.GetString("Palet4_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet5_2D_png {
            get {
                return ResourceManager.GetString("Palet5_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet5_3D_png {
            get {
                return ResourceManager.GetString("Palet5_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet5_line_png {
            get {
                return ResourceManager.GetString("Palet5_line.png", resourceCulture);
            }
        }
        
        internal static string Palet5_Mono_png {
            get {
                return ResourceManager.GetString("Palet5_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet6_2D_png {
            get {
                return ResourceManager.GetString("Palet6_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet6_3D_png {
            get {
                return ResourceManager.GetString("Palet6_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet6_Line_png {
            get {
                return ResourceManager.GetString("Palet6_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet6_Mono_png {
            get {
                return ResourceManager.GetString("Palet6_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet7_2D_png {
            get {
                return ResourceManager.GetString("Palet7_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet7_3D_png {
            get {
                return ResourceManager.GetString("Palet7_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet7_Line_png {
            get {
                return ResourceManager.GetString("Palet7_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet7_Mono_png {
            get {
                return ResourceManager.GetString("Palet7_Mono.png", resourceCulture);
            }
        }
        
        internal static string Palet8_2D_png {
            get {
                return ResourceManager.GetString("Palet8_2D.png", resourceCulture);
            }
        }
        
        internal static string Palet8_3D_png {
            get {
                return ResourceManager.GetString("Palet8_3D.png", resourceCulture);
            }
        }
        
        internal static string Palet8_Line_png {
            get {
                return ResourceManager.GetString("Palet8_Line.png", resourceCulture);
            }
        }
        
        internal static string Palet8_Mono_png {
            get {
                return ResourceManager.GetString("Palet8_Mono.png", resourceCulture);
            }
        }
        
        internal static string Papagaio_2D_png {
            get {
                return ResourceManager.GetString("Papagaio_2D.png", resourceCulture);
            }
        }
        
        internal static string Papagaio_3D_png {
            get {
                return ResourceManager.GetString("Papagaio_3D.png", resourceCulture);
            }
        }
        
        internal static string Papagaio_Line_png {
            get {
                return ResourceManager.GetString("Papagaio_Line.png", resourceCulture);
            }
        }
        
        internal static string Papagaio_Mono_png {
            get {
                return ResourceManager.GetString("Papagaio_Mono.png", resourceCulture);
            }
        }
        
        internal static string Papiro_2D_png {
            get {
                return ResourceManager.GetString("Papiro_2D.png", resourceCulture);
            }
        }
        
        internal static string Papiro_3D_png {
            get {
                return ResourceManager.GetString("Papiro_3D.png", resourceCulture);
            }
        }
        
        internal static string Papiro_Line_png {
            get {
                return ResourceManager.GetString("Papiro_Line.png", resourceCulture);
            }
        }
        
        internal static string Papiro_Mono_png {
            get {
                return ResourceManager.GetString("Papiro_Mono.png", resourceCulture);
            }
        }
        
        internal static string Parabolica_2D_png {
            get {
                return ResourceManager.GetString("Parabolica_2D.png", resourceCulture);
            }
        }
        
        internal static string Parabolica_3D_png {
            get {
                return ResourceManager.GetString("Parabolica_3D.png", resourceCulture);
            }
        }
        
        internal static string Parabolica_Line_png {
            get {
                return ResourceManager.GetString("Parabolica_Line.png", resourceCulture);
            }
        }
        
        internal static string Parabolica_Mono_png {
            get {
                return ResourceManager.GetString("Parabolica_Mono.png", resourceCulture);
            }
        }
        
        internal static string Passaporte_2D_png {
            get {
                return ResourceManager.GetString("Passaporte_2D.png", resourceCulture);
            }
        }
        
        internal static string Passaporte_3D_png {
            get {
                return ResourceManager.GetString("Passaporte_3D.png", resourceCulture);
            }
        }
        
        internal static string Passaporte_Line_png {
            get {
                return ResourceManager.GetString("Passaporte_Line.png", resourceCulture);
            }
        }
        
        internal static string Passaporte_Mono_png {
            get {
                return ResourceManager.GetString("Passaporte_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_2D_png {
            get {
                return ResourceManager.GetString("Pasta_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_3D_png {
            get {
                return ResourceManager.GetString("Pasta_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Arquivos_Salvos_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Arquivos_Salvos_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Arquivos_Salvos_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Arquivos_Salvos_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Arquivos_Salvos_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Arquivos_Salvos_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Arquivos_Salvos_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Arquivos_Salvos_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta1_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta1_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta1_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta1_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta1_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta1_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta2_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta2_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta2_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta2_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta2_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta2_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caneta2_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Caneta2_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caso_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Caso_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caso_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Caso_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caso_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Caso_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Caso_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Caso_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Documento_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Documento_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Documento_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Documento_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento1_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Documento1_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento1_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Documento1_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento1_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Documento1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documento1_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Documento1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documentos_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Documentos_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documentos_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Documentos_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documentos_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Documentos_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Documentos_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Documentos_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos1_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos1_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos1_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos1_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos1_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos1_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos1_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos1_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos2_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos2_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos2_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos2_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos2_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos2_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Favoritos2_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Favoritos2_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Foto_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Foto_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Foto_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Foto_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Foto_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Foto_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Foto_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Foto_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Vazia_2D_png {
            get {
                return ResourceManager.GetString("Pasta_Vazia_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Vazia_3D_png {
            get {
                return ResourceManager.GetString("Pasta_Vazia_3D.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Vazia_Line_png {
            get {
                return ResourceManager.GetString("Pasta_Vazia_Line.png", resourceCulture);
            }
        }
        
        internal static string Pasta_Vazia_Mono_png {
            get {
                return ResourceManager.GetString("Pasta_Vazia_Mono.png", resourceCulture);
            }
        }
        
        internal static string Pasta1_2D_png {
            get {
                return ResourceManager.GetString("Pasta1_2D.png", resourceCulture);
            }
        }
        
        internal static string Pasta1_3D_png {
            get {
                return ResourceManager.GetString("Pasta1_3D.png", resourceCulture);
            }
        }
    }
}
