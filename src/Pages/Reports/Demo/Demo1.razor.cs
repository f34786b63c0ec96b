/*
 * Renders a visit report page from data held in the component: a filter row, three summary tiles,
 * and a card that lists one salesperson's store visits grouped by day. BuildRenderTree emits the
 * filter controls and wrappers through the render tree builder. It then walks VisitDays day by day
 * and visit by visit, turning each visit into markup strings with VisitHeader and VisitAnswers,
 * which build on Question and AppendImages. The other partial declaration holds the state these
 * calls read: date defaults, dropdown lists, the localizer and ShowReport. Show flips ShowReport
 * on each button click to hide or show the tiles and visit card, and OnInitializedAsync sets the
 * breadcrumb after base initialization.
 */
using Syncfusion.Blazor.Popups;
using Blazored.LocalStorage;
using B2BAdmin50.Models;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Configuration;
using B2BAdmin50.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Collections.Generic;
using System.Text;


namespace B2BAdmin50.Pages.Reports.Demo;

[Authorize]
[Route("/analitic/demo/demo1")]
public partial class Demo1 : BaseComponent
{
    /// <summary>
    /// Prefix for every visit photo address. AppendImages appends an image id and "_900.jpg" to it,
    /// so an id "abc" becomes this prefix followed by "abc_900.jpg".
    /// </summary>
    private const string ImageBaseUrl = "https://crm.example/cached/crm.example/Images/";

    /// <summary>
    /// One rendered visit. Images and CompetitionImages hold image ids separated by spaces, and an
    /// empty string means no photo block. Competition defaults to "/", so the competition column
    /// always shows some memo text. CompetitionImages defaults to empty, so its photo block is left
    /// out unless a ninth argument is passed. Arguments are positional: the eighth is the
    /// competition text and the ninth its images.
    /// </summary>
    private sealed record DemoVisit(string Name, string Time, string Location, string Address, string Activity, string Images, string Agreement, string Competition = "/", string CompetitionImages = "");

    /// <summary>
    /// One day of visits. Offset is a day count added to the current local date when the heading is
    /// rendered, so -1 means yesterday and -5 five days back. Visits render in array order.
    /// </summary>
    private sealed record DemoDay(int Offset, DemoVisit[] Visits);

    /// <summary>
    /// Days render in array order, oldest first here (-5 to -1), which matches the range the two
    /// date pickers default to. The summary tiles are literal strings, so changing this data does
    /// not update them. With this data there are 79 visits: 17, 16, 16, 16 and 14 per day.
    /// </summary>
    private static readonly DemoDay[] VisitDays =
    {
        new(-5, new DemoVisit[]
        {
            new("HIPER CENTAR 5", "07:36-08:25", "44.0001,20.0001", "Glavna 1", "Popravila pozicije u objektu", "b0929ef7-6ade-47ad-af27-fb45104604a8 65079446-3cf6-48de-bfe0-e11fb6f19108 be76826a-7773-4f52-9874-584c6965d62b 36322c8d-d13b-42a2-898d-b6f99f791fdb", "Presložila rende policu", "Mašina za mlevenje mesa delimano 5990", "345f4316-12aa-449b-bd8e-e9609201b3a8"),
            new("DOM EKSPRES 1", "08:32-08:43", "44.0002,20.0002", "Glavna 2", "Provera izloženosti naše robe na polici", "611dfecf-7464-48cc-b9b6-a972aafb419e", "Popravila pozicije"),
            new("PRODAVNICA 03", "08:47-09:05", "44.0003,20.0003", "Glavna 3", "Provera lagera u radnji", "afede0eb-1c8c-4a09-8b80-20fc1395aac7", "Uradila sam dopunu sijalica mora vlasnik da odobri"),
            new("SIGMA TRGOVINA", "09:31-09:41", "44.0004,20.0004", "Glavna 4", "Provera lagera u radnji", "fc13df94-0152-416f-8ad3-c2c32788b5b2", "Nemaju potrebu za robom"),
            new("PRODAVNICA 05", "09:42-10:12", "44.0005,20.0005", "Glavna 5", "Provera lagera u radnji", "3cefbd55-844e-4b67-ab69-11c1cd082dc6", "Uradila sam trebovanje"),
            new("SIGMA TRGOVINA 2", "10:14-10:40", "44.0006,20.0006", "Glavna 6", "Provera lagera u radnji", "36c1d9e2-1ba9-4fa4-9f44-9d71c679c923", "Uradila sam trebovanje"),
            new("MARKET BETA 1", "10:44-10:58", "44.0007,20.0007", "Glavna 7", "Popravila sam pozicije u objektu", "70d71472-c55b-4a97-9f1d-93dfd6a3bf82", "Mira je uradila trebovanje sijalica"),
            new("PRODAVNICA 08", "11:04-11:21", "44.0008,20.0008", "Glavna 8", "Provera lagera u radnji i dogovor oko plaćanja", "5bd38962-af61-43d5-94a1-3a29d986deef 630ead75-9ff5-4d48-afa6-8e281c373ced 9b8b9783-83b6-4895-9fb7-b49408a1f5f3", "Uradila sam trebovanje. Danas će nam uplatiti deo duga", "Sigma aparat za galete 4730 Mp cena", "1595a319-4746-4124-897e-8faeb638b46b"),
            new("MARKET ALFA 1", "11:24-11:36", "44.0009,20.0009", "Glavna 9", "Popravila pozicije u objektu", "59098b29-1037-4acf-bc13-5ae9ab28f558 0308068d-2264-46c5-b7c6-a6c752aa4ccd", "Roba za akciju je poručeno, ali nije još uvek stigla. Polica je spremna kada roba stigne za izlaganje"),
            new("PRODAVNICA 10", "11:55-12:09", "44.0010,20.0010", "Glavna 10", "Provera izloženosti naše robe u radnji", "aa97b94d-2a53-4440-a579-1d4ae8019053 3f97545e-6c6a-4d65-a462-addd9c43526e", "Sva naša roba je dobro pozicionirana"),
            new("PRODAVNICA 11", "12:09-12:34", "44.0011,20.0011", "Glavna 11", "Provera lagera u objektu", "", "Uradila sam trebovanje"),
            new("MARKET ALFA 2", "12:47-13:06", "44.0012,20.0012", "Glavna 12", "Popravila pozicije na polici", "367905a3-13f9-45fa-8a3f-0016b04eb68f 0e6bd960-1e38-4b66-a7c9-da99cebfbded", "Dopunila policu teglama i označila akciju"),
            new("MARKET GAMA 1", "13:13-13:49", "44.0013,20.0013", "Glavna 13", "Popravila pozicije na polici", "de2e4fc5-ac21-4639-982c-682e0c0acdbe 81393211-3f07-46a0-8300-648c302e8095", "Sva naša roba je dobro pozicionirana i obeležena"),
            new("PRODAVNICA 14", "13:50-14:01", "44.0014,20.0014", "Glavna 14", "Provera izloženosti naše robe u radnji", "e59fb7e0-da23-4340-8329-5205cd8364e8 702145b4-a044-40f1-897c-0609eee3df75", "Sva roba je dobro pozicionirana i obeležena", "Ploča Gorenje 4990 na akciji", "32eaf551-4a73-44c2-a90d-6f95736677f4"),
            new("PRODAVNICA 15", "14:09-14:29", "44.0015,20.0015", "Glavna 15", "Provera lagera u veleprodaji", "", "Dogovor oko dopune robe"),
            new("MARKET BETA 2", "14:38-15:04", "44.0016,20.0016", "Glavna 16", "Popravila sam pozicije u objektu", "38623c9f-334f-40d5-8a7b-690d53a7eb1e f7c34d64-ae70-4da8-97df-e3126dc5af1c", "Sva naša roba je dobro pozicionirana"),
            new("PRODAVNICA 17", "15:35-16:01", "44.0017,20.0017", "Glavna 17", "Provera lagera u radnji", "9c217388-3746-492c-8da3-572a0dc819d8 17a116cb-ed90-4b93-8326-a777db6e86f7", "Uradila sam trebovanje"),
        }),
        new(-4, new DemoVisit[]
        {
            new("HIPER CENTAR 6", "07:52-08:23", "44.0018,20.0018", "Glavna 18", "U objektu je popis u toku, pa mi nisu dozvolili dopunu police", "cd528bde-2c42-45d3-bc4a-2bff351ff56c 723bd0f8-3693-4fc5-aa0d-f5b6c8659a5d 801c9131-798c-4d75-bfe0-4e4b2583d49f 15cd8571-a927-4063-a54c-820b03726518", "Postojeću robu na polici sam popravila, skinula celofan sa svih spatula", "Cediljka Vox 40w 1299 na akciji", "efb39f71-2374-4af6-86fb-496df06da834"),
            new("PRODAVNICA 19", "08:43-09:16", "44.0019,20.0019", "Glavna 19", "Provera lagera u veleprodaji", "", "Uradila sam trebovanje"),
            new("MARKET BETA 3", "09:23-09:44", "44.0020,20.0020", "Glavna 20", "Popravila sam pozicije u objektu", "e98f81ca-c778-4aaf-b489-85eac8b5cc24 f8d2d1bf-496e-49c1-ba0c-568f97228af9", "Sva naša roba je dobro pozicionirana"),
            new("PRODAVNICA 21", "10:00-10:34", "44.0021,20.0021", "Glavna 21", "Provera lagera u radnji i dogovor oko plaćanja", "7f3e1979-d262-41e3-b799-b51414971b49", "Uradila sam trebovanje"),
            new("PRODAVNICA 22", "10:35-10:51", "44.0022,20.0022", "Glavna 22", "Provera lagera u radnji", "34eb5f3b-abfa-4ac4-a6a9-c9d0d66911a5", "Dogovor oko dopune"),
            new("PRODAVNICA 23", "10:54-11:07", "44.0023,20.0023", "Glavna 23", "Provera lagera u radnji", "d0c2dd60-26a5-4ab2-ad4d-3a41379fecf8", "Uradila sam trebovanje"),
            new("PRODAVNICA 24", "11:08-11:31", "44.0024,20.0024", "Glavna 24", "Poseta kupcu zbog plaćanja", "d542935b-dc4e-4149-b57b-24faf97d69a9", "Imaju dovoljno robe na stanju"),
            new("PRODAVNICA 25", "11:31-11:53", "44.0025,20.0025", "Glavna 25", "Provera lagera u radnji", "22357b3b-c798-445a-b34f-0352c3918418", "Uradila sam trebovanje"),
            new("PRODAVNICA 26", "11:56-12:05", "44.0026,20.0026", "Glavna 26", "Provera izloženosti naše robe u radnji", "f0c1134f-a3d4-4453-b167-fac0069a99ec 7b6de723-7b00-4e06-9f39-7697ac02ee06", "Sva naša roba je dobro pozicionirana", "Russel hobs aparat za palačinke 3490 na akciji", "8a5dc4c8-d5cb-4c63-909e-c76fe8e525e0"),
            new("ZVUK CENTAR 1", "12:05-12:25", "44.0027,20.0027", "Glavna 27", "Provera lagera u radnji", "1b7d12be-4bd0-46d6-8dea-36cb913a9884 bbcec94c-54b1-478b-a615-6463f8575cbf c978a30a-1e46-44d6-bd0d-01fcf93a75bc", "Uradila sam manju dopunu aparata"),
            new("PUMPA DELTA 1", "12:59-13:09", "44.0028,20.0028", "Glavna 28", "Provera izloženosti naše robe na polici", "42870f2a-e68d-450d-9d53-22f0db8f5b83", "Popravila sam pozicije"),
            new("MARKET ALFA 3", "13:12-13:39", "44.0029,20.0029", "Glavna 29", "Popravila pozicije na polici", "994dab16-f051-4f26-9d42-8173e87e2f81", "Izložila tegle i escajge"),
            new("PRODAVNICA 30", "13:59-14:17", "44.0030,20.0030", "Glavna 30", "Poseta kupcu zbog plaćanja", "bb01ae17-52c1-48a7-ab53-2ffb1386c6bf", "Imaju dovoljno robe na stanju"),
            new("ZVUK CENTAR 2", "14:24-15:24", "44.0031,20.0031", "Glavna 31", "Provera lagera u veleprodaji i dogovor oko plaćanja", "", "U naredne dve nedelje će uplatiti gotovo ceo dug"),
            new("ZVUK CENTAR 3", "15:29-15:45", "44.0032,20.0032", "Glavna 32", "Provera lagera u radnji", "18911b51-7680-47ce-99ce-03211373234e 7530492e-757e-4424-8cea-61265d69f7fb", "Nemaju potrebu za robom"),
            new("PUMPA DELTA 2", "15:59-16:06", "44.0033,20.0033", "Glavna 33", "Provera izloženosti naše robe na polici", "dc56bce2-5e25-4559-8f1d-1bd59ec9d8d5", "Popravila sam pozicije"),
        }),
        new(-3, new DemoVisit[]
        {
            new("PRODAVNICA 34", "07:49-08:12", "44.0034,20.0034", "Glavna 34", "Provera lagera u radnji", "", "Uradila sam trebovanje"),
            new("PRODAVNICA 35", "08:16-08:35", "44.0034,20.0034", "Glavna 35", "Provera lagera u radnji", "116d020f-760c-4287-ac3d-6c04f37a7c57", "Uradila sam trebovanje"),
            new("MARKET BETA 4", "08:38-08:54", "44.0036,20.0036", "Glavna 36", "Popravila pozicije u objektu", "7a61e29e-ca77-41d1-9bee-490332eaf436", "Sva naša roba je dobro pozicionirana"),
            new("HIPER CENTAR 9", "09:20-09:49", "44.0037,20.0037", "Glavna 37", "Popravila pozicije u objektu", "eb8da336-2a3b-4289-8f61-64f70e38ee94 31402cf7-8f83-4236-8004-5398e577a6f3 a9c2fb69-2bea-412c-ae9b-852ec78711a0 dc28acbc-e57f-4521-86a2-09f3f700a9a8", "Sva naša roba izložena i obeležena", "Mikser Vox 300w 1599 na akciji", "9fb76c1e-c296-418a-8b9a-61bb9d521f39"),
            new("PRODAVNICA 38", "10:09-10:27", "44.0038,20.0038", "Glavna 38", "Provera lagera u radnji", "aa283570-f49d-443c-9761-b87a1de5f8b3 04797d4f-8337-4034-8035-aa7d45667f99", "Uradila sam trebovanje"),
            new("PUMPA DELTA 3", "10:41-10:53", "44.0039,20.0039", "Glavna 39", "Provera izloženosti naše robe na polici", "54feff36-1f8b-490d-a6f0-a81bc3f7db8d", "Popravila sam pozicije na polici"),
            new("RIVA TRGOVINA 2", "11:05-11:58", "44.0040,20.0040", "Glavna 40", "Provera lagera u radnji", "145e366f-152b-4d9d-8320-3790bba48717 b25c7609-5bcf-4f55-9d3a-c64fc731d394 1da0d9dd-ef8d-4e2b-af0e-ccd0f144b98a", "Uradila sam trebovanje"),
            new("PRODAVNICA 41", "12:28-12:44", "44.0041,20.0041", "Glavna 41", "Provera lagera u radnji", "03a09743-a753-4cae-b25e-cd6431d2d41b", "Uradila sam trebovanje"),
            new("PRODAVNICA 42", "12:45-13:06", "44.0042,20.0042", "Glavna 42", "Provera lagera u radnji i dogovor oko plaćanja", "32b622ad-b1b3-44d8-af5c-1d1b3714f8af bbd46d40-5271-41e8-b9d5-f5855a41f78f", "Uradila sam trebovanje. Do kraja nedelje će isplatiti polovinu duga"),
            new("PRODAVNICA 43", "13:08-13:23", "44.0043,20.0043", "Glavna 43", "Provera lagera u radnji", "fa0e244b-e0a9-40b7-b810-80f79f364317 a3b49133-4085-4b44-b301-e5bfd6e95591", "Nemaju potrebu za robom"),
            new("PRODAVNICA 44", "13:40-13:55", "44.0044,20.0044", "Glavna 44", "Provera lagera u radnji", "f38b7232-263b-4fa0-979e-8db53ff683e0 3bcba086-2395-4fc9-8b6e-ea6edd82cf82", "Vlasnika sam zvala za plaćanje pošto nije bio u radnji"),
            new("MARKET ALFA 4", "13:56-14:17", "44.0045,20.0045", "Glavna 45", "Dopunila sam akcijsku policu", "973d33e4-92b4-42cf-aeef-34c1da9e2686", "Poslovođa nije mogla da trrebuje dopunu Toledo činija, javiće mi ako im stigle dirigovano po izlaznosti"),
            new("DOM EKSPRES 2", "14:27-14:37", "44.0046,20.0046", "Glavna 46", "Provera stanja na polici", "77973b97-cc75-472f-8f37-b8fa58457ca5", "Čekaju nalog od nadredjenih za povrat ro e obzirom da je završena akcija"),
            new("PRODAVNICA 47", "15:19-15:30", "44.0047,20.0047", "Glavna 47", "Provera lagera u radnji", "e6395fd7-4d66-449f-909f-8a90630a9a81", "Nemaju potrebu za dopunom"),
            new("PRODAVNICA 48", "15:32-15:56", "44.0048,20.0048", "Glavna 48", "Provera lagera u radnji", "f0168a4e-c609-4dd6-932a-dd1ac809371b d009e8b6-2fab-4f03-82ed-52a1dec1911c", "Uradila sam trebovanje i ostavila vlasniku na odobrenje"),
            new("PRODAVNICA 49", "16:01-16:14", "44.0049,20.0049", "Glavna 49", "Provera izloženosti naše robe u radnji", "0669c66e-4699-47fa-a08a-19bb20ff9b91", "Sva naša roba je dobro pozicionirana"),
        }),
        new(-2, new DemoVisit[]
        {
            new("MARKET ALFA 5", "07:47-08:01", "44.0050,20.0050", "Glavna 50", "Popravila pozicije na polici", "c57f773b-f0eb-4350-954a-f053f8198785", "Ni oni ne mogu da poruče dopunu, stiže im roba dirigovano po izlaznosti"),
            new("ELEKTRON TRADE 2", "08:39-09:06", "44.0051,20.0051", "Glavna 51", "Poseta kupcu zbog plaćanja", "6de82690-1ed7-4ad5-b6a7-988ae9748c37 31efc9d8-4583-4647-981b-b3c49171e6eb", "Imaju veliki lager naše robe"),
            new("KAPA TRADE 3", "09:07-09:25", "44.0052,20.0052", "Glavna 52", "Provera lagera u radnji", "3c42df0e-c3df-410d-bf2f-061a3bc7b5fc", "Uradila sam trebovanje"),
            new("MARKET ALFA 6", "09:25-09:47", "44.0053,20.0053", "Glavna 53", "Popravila sam pozicije na polici", "e0c48c27-76f3-41fc-b1b0-98e31a9c61f9 45e4b06d-9e24-443d-bcbc-815242637ca1", "Dopunila policu akcijskom robom"),
            new("PRODAVNICA 54", "09:51-10:07", "44.0054,20.0054", "Glavna 54", "Provera lagera u radnji", "b9967b78-cbb8-4766-b282-2a8a3363fc21", "Imaju dovoljno mini elektrika na stanju"),
            new("PRODAVNICA 55", "10:09-10:36", "44.0055,20.0055", "Glavna 55", "Provera lagera u veleprodaji", "", "Uradila sam trebovanje"),
            new("PRODAVNICA 56", "10:53-11:26", "44.0056,20.0056", "Glavna 56", "Popravila pozicije u objektu", "f907fbe1-e63e-4d46-aaba-828f71db4386 17f42431-3948-452a-8ada-0ebe178006b9", "Sva naša roba je dobro pozicionirana. Najavila povrat"),
            new("HIPER CENTAR 10", "11:36-12:04", "44.0057,20.0057", "Glavna 57", "Popravila pozicije u objektu", "1a3fc5cf-0045-4deb-b6fc-dbdd0f67c7fe a49ccdb8-274a-47d7-9991-5af165ed1ba6", "Marko je juče poručio robu", "Vivax džezva za kafu 990 na akciji", "9f6ce818-bd93-4396-8081-107ec41c5b20"),
            new("MARKET GAMA 2", "12:12-12:55", "44.0058,20.0058", "Glavna 58", "Popravila pozicije u objektu", "0335db86-af7b-48c9-a586-849e500575c5", "Uradila sam trebovanje"),
            new("PRODAVNICA 59", "13:14-13:30", "44.0059,20.0059", "Glavna 59", "Provera lagera u radnji", "8f280f0c-94e5-4e03-88c3-b57262f06c23", "Uradila sam trebovanje"),
            new("KAPA TRADE", "13:38-14:00", "44.0060,20.0060", "Glavna 60", "Provera lagera u radnji i dogovor oko plaćanja", "a157cec7-6103-4b5c-84e9-6ccf7300a3f5", "Uradila sam trebovanje"),
            new("HIPER CENTAR", "14:03-14:21", "44.0061,20.0061", "Glavna 61", "Provera lagera u radnji", "d623ec6a-a9c9-4732-b70b-b672a0da7212 48fb4ee4-4296-43ef-b932-1fd18b548581", "Uradila sam trebovanje"),
            new("MARKET ALFA 7", "14:22-14:38", "44.0062,20.0062", "Glavna 62", "Popravila pozicije u objektu", "9f1bcfa9-b00b-44a7-85f7-3aa50747188b", "Sva naša roba je dobro pozicionirana"),
            new("ELEKTRON TRADE", "14:43-14:58", "44.0063,20.0063", "Glavna 63", "Provera lagera u radnji i dogovor oko plaćanja", "b2c0ab0d-eed9-4b42-8da7-b6d9f974c54b", "Uradila sam trebovanje"),
            new("MARKET BETA 5", "15:03-15:44", "44.0064,20.0064", "Glavna 64", "Izložila sam robu iz magacina", "6079cbfc-f443-43a4-8b9a-2d5f6470d1a5 9d1316bc-3e93-4710-902e-3423c2451bd0", "Odštampala i postavila cene koje su nedostajale"),
            new("PUMPA DELTA 4", "15:53-16:45", "44.0065,20.0065", "Glavna 65", "Provera izloženosti naše robe na polici", "9674b284-0657-49a6-8f2d-b37cdcc2f5e5", "Sva roba dobro pozicionirana"),
        }),
        new(-1, new DemoVisit[]
        {
            new("PRODAVNICA 66", "07:54-08:22", "44.0066,20.0066", "Glavna 66", "Provera lagera u radnji", "9870d9e0-c757-4535-b083-e37ed29a0031", "Uradila sam trebovanje"),
            new("LAMBDA MARKET 2", "08:26-08:43", "44.0067,20.0067", "Glavna 67", "Provera lagera u radnji", "3e352310-ba2d-4cf9-8340-38eefa82975e", "Dogovor oko dopune iz veleprodaje", "15% popusta na Tefal aparate", "539da173-3235-476a-bf6b-3be09759ed5f"),
            new("PRODAVNICA 68", "09:10-09:41", "44.0068,20.0068", "Glavna 68", "Provera lagera u veleprodaji", "", "Uradila sam trebovanje"),
            new("MARKET BETA 6", "09:49-10:04", "44.0069,20.0069", "Glavna 69", "Popravila sam pozicije u objektu", "6298143e-53b5-4c22-b572-ea693212cb79", "Sva naša roba je dobro pozicionirana", "Fen za kosu Bauer 1299 na akciji", "265c0e52-a06d-448f-8370-c8cb8a142540"),
            new("RIVA TRGOVINA", "10:09-10:46", "44.0070,20.0070", "Glavna 70", "Provera lagera na svim nivoima robne kuće", "4912c261-55ea-4440-a0b3-feab9c1cc8e3 e509156c-2ecc-4037-9095-6ec2e21c6a92 46059242-d378-4ac4-8d8b-390456768a36", "Uradila sam trebovanje"),
            new("PRODAVNICA 71", "11:17-11:46", "44.0071,20.0071", "Glavna 71", "Provera lagera u radnji", "a05ca201-322c-46d9-ae4f-da1a9f1d84ba", "Uradila sam trebovanje"),
            new("LAMBDA MARKET", "11:48-12:29", "44.0072,20.0072", "Glavna 72", "Provera lagera u radnji i veleprodaji", "cb69be52-e6b7-4ab9-90d3-d4a446920af7 a54b8177-2e38-447d-8c6a-99d794825827 121c9c4c-f2d0-4756-bb61-c505282a53df", "Uradila sam trebovanje"),
            new("MARKET BETA 7", "12:31-12:49", "44.0073,20.0073", "Glavna 73", "Popravila pozicije u objektu", "a3bd217d-850e-4750-b482-81a0be6cdd1e", "Sva naša roba je dobro pozicionirana"),
            new("PRODAVNICA 74", "12:58-13:13", "44.0074,20.0074", "Glavna 74", "Poseta kupcu zbog plaćanja", "27a4acf6-bed0-46f9-9313-b5005182fedf", "Imaju veliki lager naše robe"),
            new("PRODAVNICA 75", "13:15-13:37", "44.0075,20.0075", "Glavna 75", "Provera lagera u radnji", "f458f23a-150d-4de3-a161-9f49554f370b", "Uradila sam trebovanje"),
            new("PRODAVNICA 76", "13:46-14:10", "44.0076,20.0076", "Glavna 76", "Provera lagera u radnji", "40c0483b-90ed-4409-86d4-3162bbcab62d", "Uradila sam trebovanje"),
            new("LAMBDA MARKET 3", "14:26-14:42", "44.0077,20.0077", "Glavna 77", "Provera lagera u radnji", "cc63b7bc-a39e-47a6-bd14-abd8cdb07683 fc889c4f-9203-4a9c-ba9c-74c75a0b5447", "Preuzela aparat za servis"),
            new("PRODAVNICA 78", "15:17-15:34", "44.0078,20.0078", "Glavna 78", "Provera lagera u radnji", "3f18fa20-08f0-445c-8025-29088eb3b807", "Imaju dovoljno robe na stanju"),
            new("PRODAVNICA 79", "15:35-15:44", "44.0079,20.0079", "Glavna 79", "Provera lagera u radnji", "c07c1c72-7da4-479a-9a12-49ceb265b16b", "Vlasnik nije bio u radnji, cula sam se sa njim"),
        }),
    };

    /// <summary>
    /// Builds the page by hand with the render tree builder instead of Razor markup. Each integer
    /// is a sequence number tied to a fixed position in this method; the diffing relies on them
    /// staying constant and rising through the code. That is why the numbers inside the loops
    /// repeat on every iteration, and why any new call needs its own unused number in order. Every
    /// OpenElement or OpenComponent must be matched by a Close call at the same nesting level.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Filter row: two date pickers, the salesperson and client dropdowns, and the toggle
        // button, each in a responsive column.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "row align-items-center row-gap-1 mb-2");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
        // The nullable DateTime type argument lets the picker hold no date. Its starting value
        // comes from DateValueFrom, five days before the component was created.
        __builder.OpenComponent<SfDatePicker<DateTime?>>(4);
        __builder.AddAttribute(5, "Value", DateValueFrom);
        __builder.AddAttribute(6, "Placeholder", "Choose a Date");
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n    ");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
        // Second picker for the end of the range, starting at DateValueTo, one day before the
        // component was created.
        __builder.OpenComponent<SfDatePicker<DateTime?>>(10);
        __builder.AddAttribute(11, "Value", DateValueTo);
        __builder.AddAttribute(12, "Placeholder", "Choose a Date");
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(13, "\n    ");
        __builder.OpenElement(14, "div");
        __builder.AddAttribute(15, "class", "col-lg-3 col-md-3 col-sm-4 col-xs-12");
        // TValue is string, matching the string ID of Games, and TItem is Games, the element type
        // of LocalData.
        __builder.OpenComponent<SfDropDownList<string, Games>>(16);
        // Indexing the localizer yields a LocalizedString; the cast turns it into plain text for
        // the Placeholder parameter.
        __builder.AddAttribute(17, "Placeholder", (string)Local["SelectSalesperson"]);
        __builder.AddAttribute(18, "DataSource", (IEnumerable<Games>)LocalData);
        // The field settings child maps the item's ID property to the value and its Text property
        // to the display text, matched by name. These strings must stay equal to the property
        // names of Games.
        __builder.AddAttribute(19, "ChildContent", (RenderFragment)(fieldsBuilder =>
        {
            fieldsBuilder.OpenComponent<DropDownListFieldSettings>(20);
            fieldsBuilder.AddAttribute(21, "Value", "ID");
            fieldsBuilder.AddAttribute(22, "Text", "Text");
            fieldsBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(23, "\n    ");
        __builder.OpenElement(24, "div");
        __builder.AddAttribute(25, "class", "col-lg-3 col-md-3 col-sm-4 col-xs-12");
        __builder.OpenComponent<SfDropDownList<string, Games>>(26);
        // Unlike the salesperson dropdown, this placeholder is a fixed string rather than a
        // localizer lookup.
        __builder.AddAttribute(27, "Placeholder", "Odaberi klijenta");
        // The client list comes from LocalData1, which holds ten fixed entries.
        __builder.AddAttribute(28, "DataSource", (IEnumerable<Games>)LocalData1);
        __builder.AddAttribute(29, "ChildContent", (RenderFragment)(fieldsBuilder =>
        {
            fieldsBuilder.OpenComponent<DropDownListFieldSettings>(30);
            fieldsBuilder.AddAttribute(31, "Value", "ID");
            fieldsBuilder.AddAttribute(32, "Text", "Text");
            fieldsBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(33, "\n    ");
        __builder.OpenElement(34, "div");
        __builder.AddAttribute(35, "class", "col-lg-2 col-md-3 col-sm-4 col-xs-12");
        __builder.OpenElement(36, "div");
        __builder.AddAttribute(37, "class", "btn btn-primary mr-1");
        // The button is a div styled as a button. Creating the callback with this as receiver
        // makes the component re-render after Show flips ShowReport.
        __builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
        __builder.AddContent(39, (string)Local["BTN_SHOW"]);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(40, "\n\n\n");

        // Summary row. The hidden attribute receives ShowReport: true renders the attribute and
        // hides the row, while false drops the attribute. So the row starts hidden and each Show
        // click flips it.
        __builder.OpenElement(41, "div");
        __builder.AddAttribute(42, "class", "row");
        __builder.AddAttribute(43, "hidden", ShowReport);
        // The three tile values are literals and are not computed from VisitDays. With the current
        // data they agree with it: 79 visits in all, 70 of which keep the default "/" competition
        // text. Seventy empty fields out of 79 × 3 = 237 gives the 29.54% shown in the third tile.
        __builder.AddMarkupContent(44, SummaryCard("Ukupno poseta", "numTotalFields", "79") + "\n    ");
        // SummaryCard inserts the value argument into the tile as given, so the value can carry
        // its own markup, here three lines of per-field counts.
        __builder.AddMarkupContent(45, SummaryCard("Nepopunjena polja", "numHideFields", "<div style=\"font-size: 14px;\"><div>Desavanja i dogovori: 0(0.00%)</div><div>Konkurencija: 70(88.61%)</div><div>Opis i Aktivnosti: 0(0.00%)</div></div>") + "\n    ");
        __builder.AddMarkupContent(46, SummaryCard("Procenat nepopunjenih polja", "preHideFields", "29.54%"));
        __builder.CloseElement();
        __builder.AddMarkupContent(47, "\n");

        // Visit card, hidden together with the summary row through the same ShowReport value.
        __builder.OpenElement(48, "div");
        __builder.AddAttribute(49, "class", "card");
        __builder.AddAttribute(50, "hidden", ShowReport);
        __builder.OpenElement(51, "div");
        __builder.AddAttribute(52, "class", "card-content");
        __builder.OpenElement(53, "div");
        __builder.AddAttribute(54, "class", "card-body");
        __builder.OpenElement(55, "div");
        __builder.OpenElement(56, "div");
        __builder.AddAttribute(57, "id", "list");
        __builder.AddAttribute(58, "data-role", "listview");
        __builder.AddAttribute(59, "class", "k-widget k-listview");
        __builder.AddAttribute(60, "role", "listbox");
        __builder.OpenElement(61, "div");
        __builder.AddAttribute(62, "class", "commercial-panel");
        __builder.AddAttribute(63, "data-uid", "ccf6e588-5529-48c2-b278-ffcbcf419e91");
        __builder.AddAttribute(64, "role", "option");
        __builder.AddAttribute(65, "aria-selected", "false");
        // Salesperson header, written as fixed markup: an initials badge and a name. This single
        // panel then holds every day below.
        __builder.AddMarkupContent(66, "<div class=\"commercial-name\"><div class=\"gstyle-user\">JW</div>\n                            John Wick\n                        </div>\n                        ");
        __builder.OpenElement(67, "div");
        __builder.AddAttribute(68, "class", "commercial-visits");

        // One question_group block per day, wrapping the day heading and all of that day's visits.
        // The index is used only to place separators.
        for (var dayIndex = 0; dayIndex < VisitDays.Length; dayIndex++)
        {
            var day = VisitDays[dayIndex];
            // Separator whitespace goes before every day except the first, so no blank lines come
            // before the first group.
            if (dayIndex > 0)
            {
                __builder.AddMarkupContent(69, "\n\n                            ");
            }

            __builder.OpenElement(70, "div");
            __builder.AddAttribute(71, "class", "question_group");
            __builder.OpenElement(72, "div");
            __builder.AddAttribute(73, "class", "x_title");
            __builder.OpenElement(74, "h2");
            __builder.AddAttribute(75, "class", "name");
            __builder.AddMarkupContent(76, "<i class=\"bx bx-calendar-alt\"></i>\n                                        ");
            // Adds the day's Offset to the current local date and formats it with the short-date
            // pattern of the current culture. With Offset -2, the heading shows the date two days
            // before rendering. DateTime.Now is read on each render, so the headings move with the
            // clock.
            __builder.AddContent(77, string.Format("{0}", DateTime.Now.AddDays(day.Offset).ToString("d")));
            __builder.CloseElement();
            __builder.AddMarkupContent(78, "\n                                    <div class=\"clearfix\"></div>");
            __builder.CloseElement();
            __builder.AddMarkupContent(79, "\n\n                                ");

            // Each visit adds two markup blocks, its header and then its answers.
            for (var visitIndex = 0; visitIndex < day.Visits.Length; visitIndex++)
            {
                var visit = day.Visits[visitIndex];
                __builder.AddMarkupContent(80, VisitHeader(visit));
                // Passes whether this is the day's final visit, so VisitAnswers can skip the
                // trailing whitespace after it. In a day of 14 visits, only visitIndex 13 gets
                // true.
                __builder.AddMarkupContent(81, VisitAnswers(visit, visitIndex == day.Visits.Length - 1));
            }

            // Closes the day's question_group, which was opened before the heading.
            __builder.CloseElement();
        }

        // Closes seven elements, innermost first: commercial-visits, commercial-panel, the list
        // div, its unnamed wrapper, card-body, card-content and the card. The count must stay at
        // seven to balance the opens above.
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(82, "\n\n\n\n\n");
        // The style block goes into the output after all the content.
        __builder.AddMarkupContent(83, ReportStyle);
    }

    /// <summary>
    /// Wraps a title and a value in the nested card markup used for each summary tile. All three
    /// tiles share the reportScenario id, while the id argument goes on the value span. The
    /// arguments are concatenated as given, which is how the second tile passes its own HTML.
    /// </summary>
    private static string SummaryCard(string title, string id, string value) =>
        "<div class=\"col-12 col-md-6 col-lg-4\"><div class=\"card\"><div class=\"card-content\"><div class=\"card-body\"><div id=\"reportScenario\"><div class=\"report-container\"><div class=\"report-item\"><div class=\"attributes\"><span>" + title + "</span>\n" +
        "                                    <span class=\"name count\" id=\"" + id + "\">" + value + "</span></div></div></div></div></div></div></div></div>";

    /// <summary>
    /// Builds a visit's header line: the name with its time range, a map pin linking to a Google
    /// Maps search for the visit's coordinates, and the address. The ampersand is written as
    /// &amp;amp; because the link sits inside markup; the browser reads it back as &amp; in the
    /// URL.
    /// </summary>
    private static string VisitHeader(DemoVisit visit) =>
        "<div class=\"object-name \" data-show=\"true\"><i class=\"bx bx-store\"></i>\n" +
        "                                    <span class=\"bject-name \">" + visit.Name + " (" + visit.Time + ")</span>\n" +
        "                                    <a href=\"https://www.google.com/maps/search/?api=1&amp;query=" + visit.Location + "\" target=\"_blank\"><i class=\"bx bx-map-pin\" style=\"color: rgb(234 67 53); cursor: pointer\"></i></a>\n" +
        "                                    <small class=\"address\">" + visit.Address + ", , Srbija</small></div>\n" +
        "                                ";

    /// <summary>
    /// Builds the three-column answer panel for one visit: the activity memo and photos, the
    /// agreements memo, and the competition memo with its photos. The three memo blocks are always
    /// written, even for empty text. A photo block appears only when AppendImages finds ids.
    /// </summary>
    private static string VisitAnswers(DemoVisit visit, bool last)
    {
        var html = new StringBuilder();
        html.Append("<div class=\"comerical-answer-panel \" data-show=\"true\"><div class=\"row\"><div class=\"col-md-4\">");
        html.Append(Question("Opis i aktivnost", visit.Activity));
        AppendImages(html, "Slike", visit.Images);
        html.Append("</div>\n\n                                        <div class=\"col-md-4\">");
        html.Append(Question("Bitna desavanja i dogovori sa kupcem", visit.Agreement));
        html.Append("</div>\n\n                                        <div class=\"col-md-4\">");
        html.Append(Question("Aktivnosti konkurencije", visit.Competition));
        AppendImages(html, "Slike konkurencije", visit.CompetitionImages);
        html.Append("</div></div></div>");
        // Whitespace goes between consecutive visits only, the same way the day separator works in
        // BuildRenderTree.
        if (!last)
        {
            html.Append("\n\n                                ");
        }
        return html.ToString();
    }

    /// <summary>
    /// Formats one titled memo block. The title and memo are placed as given, surrounded by
    /// indentation whitespace that the browser collapses.
    /// </summary>
    private static string Question(string title, string memo) =>
        "<span><div><div class=\"question-title\">\n" +
        "                                                        " + title + "\n" +
        "                                                    </div>\n" +
        "                                                    <div class=\"visit-data-memo\">\n" +
        "                                                        " + memo + "\n" +
        "                                                    </div></div></span>";

    /// <summary>
    /// Appends a titled row of photos for a space-separated id list, or appends nothing.
    /// </summary>
    private static void AppendImages(StringBuilder html, string title, string images)
    {
        // RemoveEmptyEntries keeps repeated or leading spaces from producing empty ids, so "a  b"
        // gives two images. An empty string gives zero ids and returns early, which leaves out the
        // title too.
        var ids = images.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (ids.Length == 0)
        {
            return;
        }

        html.Append("\n\n                                            <span><div><div class=\"question-title\">\n");
        html.Append("                                                        " + title + "\n");
        html.Append("                                                    </div>\n");
        html.Append("                                                    <div class=\"visit-data-image\">");
        for (var i = 0; i < ids.Length; i++)
        {
            // Whitespace goes before each image except the first.
            if (i > 0)
            {
                html.Append("\n\n                                                        ");
            }
            // The source is ImageBaseUrl followed by the id and "_900.jpg". The onerror handler
            // clears itself before switching to the fallback picture, so a failing fallback cannot
            // fire it again in a loop.
            html.Append("<img class=\"visit-img open-big-image\" onerror=\"this.onerror=null;this.src='/images/imgnotfound.jpg';\" src=\"" + ImageBaseUrl + ids[i] + "_900.jpg\">");
        }
        html.Append("</div></div></span>");
    }

    /// <summary>
    /// Styles appended at the end of BuildRenderTree. Doubled quotes inside this verbatim string
    /// stand for single quote characters in the CSS, for example around the badge text in the
    /// ::before rule.
    /// </summary>
    private const string ReportStyle = @"<style>
    .questionnaire_review .review-images .image, .commercial-panel .visit-data-image > img {
        max-width: 100%;
        max-height: 160px;
        display: inline;
        margin-right: 12px;
    }

    .commercial-panel .visit-data-image {
        white-space: nowrap;
        overflow-x: auto;
        overflow-y: hidden;
        margin-bottom: 8px;
    }


    .not-sch {
        color: #56b3f7;
    }

        .not-sch::before {
            content: ""VR"";
            left: 0;
            top: 0;
            background: #56b3f7;
            color: #fff;
            padding: 1px 3px;
            border-radius: 2px;
            margin-right: 3px;
            font-size: 12px;
            text-transform: uppercase;
        }

    .x_title {
        color: #56b3f7;
        padding: 6px 5px 6px !important;
        border-bottom: 2px solid #b1dcfb;
    }

        .x_title h2 {
            font-size: 24px;
        }

    .commercial-panel {
        padding: 10px 0;
        border-bottom: 8px solid #f0f0f7;
    }

        .commercial-panel .visit-date {
            background-color: #f0f0f782;
            padding: 5px;
            font-size: 16px;
            font-weight: 600;
        }

        .commercial-panel .comerical-answer-panel {
            /* border: solid 2px #f0f0f782; */
            padding: 15px;
        }

        .commercial-panel .question-title {
            font-size: 12px;
            background-color: transparent !important;
            font-weight: 600;
        }

    .visit-data-image {
        padding: 10px;
    }

    .visit-data-memo {
        padding: 10px;
    }

    .visit-data-image:empty {
        content: ""Nema unetih slika""
    }

    .gstyle-user {
        width: 50px;
        height: 50px;
        border: 1px solid #f0f0f7;
        border-radius: 100%;
        text-align: center;
        line-height: 50px;
        font-size: 22px;
        display: inline-block;
        color: #fff;
        background: #3F51B5;
        font-weight: 400;
    }

    .object-name {
        margin-bottom: 0;
        margin-left: 5px;
        margin-top: 5px;
        font-weight: bold;
        font-size: 16px;
    }

        .object-name i {
            position: relative;
            top: 2px;
        }

        .object-name .address {
            display: block;
            margin-left: 28px;
            margin-top: 2px;
        }

    .commercial-panel:nth-child(1) > .commercial-name > .gstyle-user {
        background: #3F51B5;
    }

    .commercial-panel:nth-child(2) > .commercial-name > .gstyle-user {
        background: #2196F3;
    }

    .commercial-panel:nth-child(3) > .commercial-name > .gstyle-user {
        background: #03A9F4;
    }

    .commercial-panel:nth-child(4) > .commercial-name > .gstyle-user {
        background: #00BCD4;
    }

    .commercial-panel:nth-child(5) > .commercial-name > .gstyle-user {
        background: #009688;
    }

    .commercial-panel:nth-child(6) > .commercial-name > .gstyle-user {
        background: #4CAF50;
    }

    .commercial-panel:nth-child(7) > .commercial-name > .gstyle-user {
        background: #8BC34A;
    }

    .commercial-panel:nth-child(8) > .commercial-name > .gstyle-user {
        background: #CDDC39;
        color: #3e464c
    }

    .commercial-panel:nth-child(9) > .commercial-name > .gstyle-user {
        background: #FFEB3B;
        color: #3e464c;
    }

    .commercial-panel:nth-child(10) > .commercial-name > .gstyle-user {
        background: #FFEB3B;
        color: #3e464c;
    }

    .commercial-panel:nth-child(11) > .commercial-name > .gstyle-user {
        background: #FFC107;
        color: #3e464c;
    }

    .commercial-panel:nth-child(12) > .commercial-name > .gstyle-user {
        background: #FF9800;
        color: #3e464c;
    }

    .commercial-panel:nth-child(13) > .commercial-name > .gstyle-user {
        background: #FF5722;
        color: #3e464c;
    }

    .commercial-panel:nth-child(14) > .commercial-name > .gstyle-user {
        background: #795548;
        color: #3e464c;
    }

    .commercial-panel:nth-child(15) > .commercial-name > .gstyle-user {
        background: #9E9E9E;
        color: #3e464c;
    }

    .comerical-answer-panel .row > div:nth-child(2) {
        border-left: none;
        border-right: none;
        background: #f8f8fb
    }

    .comerical-answer-panel .row > div {
        border: 2px solid #f0f0f7;
        padding: 15px;
    }

    .comerical-answer-panel .row {
        display: flex
    }




    .report-container {
        display: flex;
        float: none;
        justify-content: space-between;
        margin-bottom: 15px;
        padding: 0;
        font-size: 12px;
    }

    .x_title h2 {
        margin: 5px 0 6px;
        display: block;
        text-overflow: ellipsis;
        overflow: hidden;
        white-space: nowrap;
        color: #56b3f7;
    }

    #reportScenario {
        background-color: #fff;
        /*border: 2px dotted #43425D;*/
        margin-bottom: 15px;
    }

        #reportScenario .report-container {
            margin-bottom: 0;
        }

        #reportScenario.commercial-report > .report-container {
            display: grid;
            grid-template-columns: repeat(3, 1fr);
        }

        #reportScenario .report-container .report-item {
            /*border: 15px solid #fff;*/
        }

        #reportScenario .name {
            font-size: 28px;
        }

    .report-container .report-item .attributes > .name {
        background: #fff;
    }

    .commercial-report#reportScenario,
    .commercial-report#example,
    .commercial-report#report_summary {
        border: 2px dotted #43425D;
    }

    .commercial-report#reportScenario,
    .commercial-report#example {
        border-bottom: none;
        margin-top: 12px;
    }

    .commercial-report#report_summary {
        border-top: none;
    }

        .commercial-report#reportScenario:empty,
        .commercial-report#example:empty,
        .commercial-report#report_summary:empty {
            border: none;
        }


    .report-container #chartVisits {
        width: 100%;
        min-width: 400px;
        margin: 0 auto;
        touch-action: pan-y !important;
    }

    .commercial-report #chartVisits > .k-chart,
    .commercial-review #chartVisits {
        touch-action: pan-y !important;
    }

    .report-container .report-item {
        width: 100%;
        text-align: center;
    }

        .report-container .report-item .attributes {
            border: 1px solid #f5f6fa;
        }

            .report-container .report-item .attributes > span {
                display: block;
                background-color: #f5f6fa;
                text-transform: uppercase;
                color: #a3a6b4;
                /*font-family: Roboto Condensed;*/
                font-weight: 600;
                padding: 14px 0;
            }

            .report-container .report-item .attributes > .name {
                padding: 14px 0;
                /* border-bottom: 1px solid #f5f6fa; */
            }
</style>";
}

public partial class Demo1 : BaseComponent
{
    /// <summary>
    /// Flips ShowReport; the re-render that follows toggles the hidden attribute on both the
    /// summary row and the visit card.
    /// </summary>
    void Show()
    {
        ShowReport = !ShowReport;
    }

    /// <summary>
    /// Runs the base initialization first, then sets the breadcrumb to a single localized entry
    /// with an empty Uri.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        BreadcrumbService.SetBreadcrumbPath(new List<BreadcrumbPages>()
        {
            new BreadcrumbPages(){Name=Local["Breadcrumb_VisitScenariosOverview"], Uri=""},
        });
    }

    #region Injection

    /// <summary>
    /// Source of the localized strings used for the salesperson placeholder, the button text and
    /// the breadcrumb name.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization.Admin> Local { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    #endregion

    /// <summary>
    /// Defaults are set when the component is created: five days and one day before that moment,
    /// matching the oldest and newest VisitDays offsets. The time of day is kept rather than cut to
    /// midnight.
    /// </summary>
    public DateTime? DateValueFrom { get; set; } = DateTime.Now.AddDays(-5);
    public DateTime? DateValueTo { get; set; } = DateTime.Now.AddDays(-1);

    /// <summary>
    /// Salesperson choices. The ID strings are the dropdown's values and Text holds the names
    /// shown.
    /// </summary>
    private List<Games> LocalData = new List<Games>() {
        new Games(){ ID= "1", Text="John Wick"},
        new Games(){ ID= "2", Text="Viggo Tarasov"},
        new Games(){ ID= "3", Text="Iosef Tarasov"},
        new Games(){ ID= "4", Text="Gianna D'Antonio"},
        new Games(){ ID= "5", Text="Bowery King"},
    };

    /// <summary>
    /// Client choices. Some Text values end in a space, and they are shown exactly as typed.
    /// </summary>
    private List<Games> LocalData1 = new List<Games>() {
        new Games(){ ID= "1", Text="SAMPLE SUPERSTORE 05"},
        new Games(){ ID= "2", Text="EXAMPLE FOODS-NORTH"},
        new Games(){ ID= "3", Text="CONTOSO"},
        new Games(){ ID= "4", Text="FABRIKAM TRADE LTD. "},
        new Games(){ ID= "5", Text="Demo Electric Supply"},
        new Games(){ ID= "6", Text="CONTOSO-EAST BRANCH "},
        new Games(){ ID= "7", Text="EXAMPLE REPAIR AND TRADE SHOP"},
        new Games(){ ID= "8", Text="PLACEHOLDER HARDWARE-MAIN STREET"},
        new Games(){ ID= "9", Text="NORTHWIND MARKET LTD. "},
        new Games(){ ID= "10", Text="Tailspin Grocery Ltd."},
    };

    /// <summary>
    /// Plain item type for both dropdowns. ID and Text are bound by name through
    /// DropDownListFieldSettings, so renaming either property breaks the mapping unless those
    /// strings change too.
    /// </summary>
    public class Games
    {
        public string ID { get; set; }

        public string Text { get; set; }
    }

    /// <summary>
    /// Starts true, so the summary row and the visit card render hidden until the first Show click.
    /// </summary>
    public bool ShowReport { get; set; } = true;
}
