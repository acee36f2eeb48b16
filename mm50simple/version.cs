using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

//
// 一般的なアセンブリの情報は次の属性セットを通じて制御されます。
// アセンブリに関連付けられている情報を変更するには、
// これらの属性値を変更してください。
//
[assembly: AssemblyDescription("マルチマーカー１０プライベートライブラリ")]
[assembly: AssemblyCulture("")]

// ComVisible を false に設定すると、その型はこのアセンブリ内で COM コンポーネントから 
//参照不可能になります。COM からこのアセンブリ内の型にアクセスする場合は、
//その型の ComVisible 属性を true に設定してください。
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("mm50simple.Tests")]

// このプロジェクトが COM に公開される場合、次の GUID が typelib の ID になります
[assembly: Guid("63e234fa-d3ee-4eae-bf96-48e6939a4a18")]

// アセンブリのバージョン情報は、以下の 4 つの値で構成されています:
//
//      メジャー バージョン
//      マイナー バージョン 
//      ビルド番号
//      リビジョン
//
[assembly: AssemblyVersion("10.0.0.9")]
[assembly: AssemblyFileVersion("10.0.0.9")]
