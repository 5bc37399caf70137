#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCore.Views_Account_Privacy), @"mvc.1.0.view", @"/Views/Account/Privacy.cshtml")]

namespace AspNetCore
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
    #line (1,5)-(1,13) 1 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using MelbeTix;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (2,5)-(2,12) 2 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Identity;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (4,1)-(4,36) 4 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (5,1)-(5,32) 5 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (6,1)-(6,40) 6 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Rendering;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (7,1)-(7,42) 7 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.ViewFeatures;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (8,1)-(8,35) 8 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Localization;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (9,1)-(9,26) 9 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using MelbeTix.Models;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (10,1)-(10,24) 10 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using MelbeTix.Views;

#line default
#line hidden
    #nullable disable
    #nullable restore
    #line (12,1)-(12,39) 12 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Http.Features;

#line default
#line hidden
#nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"c97260236464b3a18c2fb1991f20b1e7da3d284be3896ab18eda9509ff0bcd00", @"/Views/Account/Privacy.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"f996adb1e57ad7d20b4e00cb97e986460c78f513451465a40e6bf3902e88ec60", @"/Views/_ViewImports.cshtml")]
    public class Views_Account_Privacy : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line (2, 2)-(2, 34) 2 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/Account/Privacy.cshtml"
ViewData["Title"] = "Лицензионное соглашение";

#line default
#line hidden
#nullable disable
#nullable restore
#line (3, 2)-(3, 23) 3 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/Account/Privacy.cshtml"
TempData["PrivacyView"] = 1;

#line default
#line hidden
#nullable disable
            WriteLiteral("<h2 class=\"npl-page-title\">");
#nullable restore
#line (5, 31)-(5, 52) 5 "/Volumes/Data/projects-dotnet/DraroVia.Server/Views/Account/Privacy.cshtml"
Write(ViewData["Title"]);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</h2>

<p>&nbsp;</p>
<p><strong>1. Предмет соглашения</strong></p>
<p>&nbsp;</p>
<p>1.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Настоящее Лицензионное Соглашение (&laquo;<em>Соглашение&raquo;</em>) является юридическим документом, заключаемым между конечным пользователем&nbsp;-&nbsp;физическим или юридическим лицом (далее&nbsp;-&nbsp;Пользователь) и ООО &laquo;TorsaVo&raquo; (далее&nbsp;-&nbsp;Правообладатель), относительно использования программного продукта (далее&nbsp;&ndash; &laquo;Программный продукт&raquo; или &laquo;ПО&raquo;) клиента фильтрации &laquo;DraroVia&raquo; (версии &laquo;DraroVia&raquo; и их модификации).</p>
<p>1.2.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Устанавливая, копируя, загружая или иным образом используя Программный продукт, Пользователь тем самым принимает на себя условия настоящего Соглашения. Если Пользователь не согласен с условиями настоящего Соглашения, он не имеет права каким-либо образом использовать Программный продукт.</p>
");
            WriteLiteral(@"<p><strong>&nbsp;</strong></p>
<p><strong>2. Исключительные права</strong></p>
<p>&nbsp;</p>
<p>2.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель гарантирует, что имеет все исключительные права на Программный продукт, в том числе все исключительные права на Программный продукт и документацию к нему в печатном и/или электронном виде, включая любые их модификации, усовершенствованные версии и копии, которые принадлежат Правообладателю и защищены законодательством Российской Федерации и международными соглашениями.</p>
<p>Для некоторых модификаций в состав дистрибутива Программного продукта могут входить файлы, созданные и распространяемые под условиями лицензий GNU Lesser General Public License, Mozilla Public License различных версий.</p>
<p><strong>&nbsp;</strong></p>
<p><strong>3. Объем прав, предоставляемых настоящим Соглашением</strong></p>
<p>&nbsp;</p>
<p>3.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель передает Пользователю неисключит");
            WriteLiteral("ельные права на Программный продукт для использования в личных некоммерческих и коммерческих целях.</p>\r\n<p>3.2.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;В соответствии с настоящим соглашением Правообладатель (лицензиар) передает Пользователю&nbsp;(лицензиату) неисключительные права на использование Программного Продукта в пределах, указанных в настоящем Соглашении. Пользователь получает электронную версию Программного продукта (дистрибутив), включая комплект инструкций и описаний к нему. Все исключительные права на Программный Продукт принадлежат Правообладателю.</p>\r\n<p>3.3.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель предоставляет пользователю право на использование данного Программного продукта только тем способом и на тех условиях, которые указаны в настоящем Соглашении. Условия данного Лицензионного Соглашения распространяются на входящее в состав Программный продукт программное обеспечение, поставляемое третьими сторонами. Использование данного программн");
            WriteLiteral("ого обеспечения регламентируется лицензионными соглашениями, заключенными между Правообладателем и представителями третьих сторон.</p>\r\n<p>3.4.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Настоящее Соглашение предоставляет Пользователю следующие права:</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;произвести установки (инсталляции) Программного продукта и использовать его в некоммерческих целях в количестве не более указанного в приобретенной лицензии;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;на коммерческое (без согласования с Правообладателем) использование функциональных возможностей программного продукта по ограничению нежелательного контента или по поиску желательного контента, но без права продажи (поставки), дарения, мены, уступки прав собственно Программного продукта и прав на него, а также совершения иных сделок связанных с отчуждением собственно Программного продукта и прав на него в коммерческих целях.</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbs");
            WriteLiteral(@"p;&nbsp;&nbsp;изготовить копию Программного продукта при условии, что эта копия предназначена только для архивных целей и для замены правомерно приобретенного экземпляра в случаях, когда оригинал утерян, уничтожен или стал непригоден для использования. Данная копия не может быть использована для иных целей и должна быть уничтожена в случае, если владение экземпляром Программного продукта перестанет быть правомерным;</p>
<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;на получение обновлений Программного продукта через Интернет или на других носителях.</p>
<p>3.5.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;В соответствии с условиями настоящего Соглашения Пользователь НЕ ИМЕЕТ ПРАВА:</p>
<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;продавать (поставлять), изготавливать, распространять, дарить, совершать уступку прав, менять собственно Программный продукт и права на него, а также совершать иные сделки, связанные с отчуждением собственно Программного продукта и прав на него в");
            WriteLiteral(" коммерческих или некоммерческих целях.</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;производить декомпиляцию и/или модификацию, дизассемблирование Программного продукта, использовать его компоненты в каких-либо других продуктах;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;модифицировать, адаптировать, переводить на другие языки, или создавать производные программные продукты от данного Программного продукта;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;разделять Программный продукт на составляющие части для использования их на разных компьютерах;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;передавать другим лицам права, предоставляемые Пользователю настоящим Соглашением (путем изготовления, распространения, сдачи в прокат, аренду или передачи во временное пользование, импорта), в целях получения прибыли либо оказание соответствующих услуг, за исключением случаев, когда другие лица пользуются компьютером Пользователя с установленным на нем Прог");
            WriteLiteral("раммным продуктом;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;удалять или исправлять в Программном продукте любые знаки о праве собственности и авторских правах на нее.</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;использовать Программный продукт в коммерческих целях и для иных задач, не указанных в настоящем Соглашении.</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;пересылать Программный продукт другим пользователям по сети Интернет или иным локальным сетям;</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;распространять копии Программного продукта на любом носителе или отпечатанных материалов, прилагаемых к нему.</p>\r\n<p>3.6.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Собственно Программный продукт и прилагаемая к нему документация не подлежат копированию, не санкционированному Правообладателем. Не допускается несанкционированное Правообладателем копирование измененных или объединенных версий Программного продукта и документации и/");
            WriteLiteral("или копирование Программного продукта и/или документации в составе другого программного и программно-аппаратного или технического продукта.</p>\r\n<p>3.7.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Настоящее Соглашение не предоставляет право на получение новой версии Программного продукта на безвозмездной основе.</p>\r\n<p>3.8.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Настоящее Соглашение не предоставляет Пользователю никаких прав в отношении товарных знаков или названий, принадлежащих Правообладателю.</p>\r\n<p><strong>&nbsp;</strong></p>\r\n<p><strong>4. Срок действия Соглашения</strong></p>\r\n<p>&nbsp;</p>\r\n<p>4.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Настоящее Соглашение и права, предоставляемые им, вступают в силу с момента установки (инсталляции) Программного продукта и действуют в течение срока действия лицензии. При этом срок действия лицензии определяется модификацией предоставляемого Пользователю Программного продукта:</p>\r\n<p>&shy;&nbsp;&nbsp;&nbsp;&nb");
            WriteLiteral("sp;&nbsp;&nbsp;&nbsp;&nbsp;Стандартная лицензия на ПО \"DraroVia\" действует 1 год с момента первой инсталляции Программного продукта.&shy;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</p>\r\n<p>&shy;4.2.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;По истечении срока действия лицензии на Программный продукт и в случае нежелания ее продлевать Пользователь обязан деинсталлировать Программный продукт на своем компьютере. Правообладатель имеет право на установку (предустановку) автоматического блокирования функционирования программы по истечении срока действия лицензии без согласия Пользователя в соответствии со ст. 1299 ГК РФ.</p>\r\n<p>4.3.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Без ущерба каких-либо своих прав Правообладатель вправе прекратить действие настоящего Соглашения при несоблюдении Пользователем его условий и ограничений.</p>\r\n<p>4.4.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;При прекращении действия настоящего Соглашения Пользователь обязан уничтожить");
            WriteLiteral(" все имеющиеся у него&nbsp;копии и компоненты Программного продукта.</p>\r\n<p><strong>&nbsp;</strong></p>\r\n<p><strong>5. Ответственность сторон</strong></p>\r\n<p>&nbsp;</p>\r\n<p>5.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель предупреждает, что, согласно своему предназначению, Программный продукт, с учетом предустановленных настроек Правообладателя или личных настроек Пользователя, ограничивает возможности доступа с компьютера Пользователя к сетевым ресурсам, в частности, ограничивает доступ к Интернет-ресурсам и блокирует нежелательный для Пользователя контент.</p>\r\n<p>5.2.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель предупреждает, что, согласно своему предназначению, Программный продукт, с учетом предустановленных настроек Правообладателя или личных настроек Пользователя, обеспечивает возможности доступа с компьютера Пользователя к сетевым ресурсам, в частности, помогает получить предустановленный доступ к Интернет-ресурсам или находит желательный ");
            WriteLiteral("для Пользователя контент.</p>\r\n<p>5.3.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель не несет никакой ответственности в случае несовместимости Программного продукта с программным обеспечением на компьютере Пользователя.</p>\r\n<p>5.4.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель не несет ответственность за какой-либо ущерб, связанный с использованием или невозможностью использования Программного продукта.</p>\r\n<p>5.5.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель не несет никакой ответственности за неблагоприятные последствия действий Пользователя и возможный ущерб, который Пользователь может нанести правам третьих лиц, используя Программный продукт в качестве инструмента по незаконному ограничению, переработке информации или для получения доступа к информации в сети Интернет.</p>\r\n<p>5.6.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель не несет никакой ответственности за неблагоприятные последстви");
            WriteLiteral(@"я и возможный ущерб, который Пользователь может нанести, используя Программный продукт, в случае несоблюдения Пользователем обязанности, указанной в пункте 4.2 настоящего Соглашения.</p>
<p>5.7.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;За нарушение авторских прав на Программный продукт нарушитель несет гражданскую, административную или уголовную ответственность в установленном законом порядке. Правообладатель оставляет за собой право обратиться за защитой своих нарушенных прав в правоохранительные и судебные органы.</p>
<p>&nbsp;</p>
<p><strong>6. Оплата Программного продукта</strong><strong> &nbsp;&nbsp;</strong></p>
<p>&nbsp;</p>
<p>Стоимость передачи неисключительных прав по настоящему Соглашению указывается в электронном счете/квитанции согласно ценовой политике Правообладателя. Стоимость может также указываться на сайте Правообладателя. Она признается уплаченной Пользователем с момента зачисления средств на счет Правообладателя.</p>
<p>&nbsp;</p>
<p><strong>7.Гарантии Правооблада");
            WriteLiteral("теля</strong></p>\r\n<p>&nbsp;</p>\r\n<p>7.1.&nbsp; &nbsp; &nbsp; &nbsp; &nbsp;ПО поставляется &laquo;таким, каково оно есть&raquo;.</p>\r\n<p>7.2.&nbsp; &nbsp; &nbsp; &nbsp; &nbsp;Правообладатель не гарантирует того, что Программный продукт не содержит ошибок. Наличие таких ошибок не должно нарушать функционирования Программного продукта или компьютера Пользователя и может заключаться в незначительных ошибках по поиску и ограничению контента. В связи с постоянным обновлением противоправного контента Программный продукт может допускать проникновение противоправного контента и не может гарантировать 100%-го ограничения доступа к нему. В случае выявления доступа к противоправному контенту, Пользователь обязан немедленно сообщить об обнаружении новых угроз Правообладателю с целью устранения таковых Правообладателем в кратчайшие сроки.</p>\r\n<p>7.3.&nbsp; &nbsp; &nbsp; &nbsp; &nbsp;Стороны соглашаются, что точное определение срока устранения ошибки не может быть установлено, так как программное обеспечение тесно взаимод");
            WriteLiteral("ействует с другими программами сторонних разработчиков, операционной системой и аппаратными ресурсами компьютера пользователя, и работоспособность и время устранения проблем в полной мере не зависят только от Правообладателя.</p>\r\n<p>7.4.&nbsp; &nbsp; &nbsp; &nbsp; &nbsp;Наличие ошибок не может являться основанием для нарушения Пользователем данного Соглашения. При этом Правообладатель обязан рассмотреть причины, вызвавшие сбой или неполадки Программного продукта с целью устранения, и при возможности, учесть информацию об ошибках в новой версии Программного продукта.</p>\r\n<p>&nbsp;</p>\r\n<p><strong>8. Техническая поддержка</strong></p>\r\n<p>&nbsp;</p>\r\n<p>8.1.&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Правообладатель предоставляет Пользователю техническую поддержку Программного Продукта в соответствии с правилами оказания технической поддержки Правообладателя. Техническая поддержка осуществляется на Интернет-сайте Правообладателя&nbsp;<a href=\"http://www.drarovia.example/\">www.drarovia.example</a>&nbsp");
            WriteLiteral(";или по электронной почте по адресу support@drarovia.example.</p>\r\n<p>&nbsp;</p>");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
