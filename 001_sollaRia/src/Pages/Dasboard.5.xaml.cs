using sollaRia.Services;
using sollaRia.Services.Request;
using sollaRia.Services.Response;
using sollaRia.Utils;
using sollaRia.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.Licensing;
using Syncfusion.XForms.Cards;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Dasboard : ContentPage
  {
    public DateTime fdate;
    public DateTime tdate;
    public List<studentGetSubsResponse> allSubjects = new List<studentGetSubsResponse>();
    public List<studentGetInterestRes> allSubjectsBook = new List<studentGetInterestRes>();
    public List<InterestBooksByID> interesBooks = new List<InterestBooksByID>();
    public List<BookResponse> bookTemp = new List<BookResponse>();
    public List<ExamType> allExamType = new List<ExamType>();
    public List<SubExamType> allSubExamType = new List<SubExamType>();
    public List<BookResponse> listSpecificquestable = new List<BookResponse>();
    public List<NoticeResponse> notices = new List<NoticeResponse>();

    public Dasboard()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Appends to allSubjects rather than replacing it, so calling this twice duplicates entries.
    /// Any exception is written to debug output and swallowed, leaving the list as it was.
    /// </summary>
    public async Task studentSubjectsAsync(string id)
    {
      ApiClients apiClient = new ApiClients();
      try
      {
        // A single request of up to 1000 records from offset 0; subjects past the first 1000 are
        // not fetched.
        int pageSize = 1000;
        int offset = 0;
        studentGetSubsRequest subRequest = new studentGetSubsRequest();
        subRequest.filter = Constants.RECORD_STATUS;
        subRequest.attributes = new RequestStudentGetSubs().attributes();
        RequestStudentGetSubs request = new RequestStudentGetSubs();
        subRequest.limit = pageSize;
        subRequest.skip = offset;
        request.cls = subRequest;

        List<studentGetSubsResponse> newSubs = await apiClient.GetStudentSubjectCommon(request, id);
        allSubjects.AddRange(newSubs);
      }
      catch (Exception exx)
      {
        string exceptionMessage = exx.Message;
        Debug.WriteLine("error in subject requset" + exceptionMessage);
      }
    }

    /// <summary>
    /// Like the subject load, this appends to allSubjectsBook and swallows failures, so an error
    /// leaves the list unchanged.
    /// </summary>
    public async Task InterestBooksAsync(string id)
    {
      try
      {
        ApiClients apiClient = new ApiClients();
        RequestInterestBooksByStudID request = new RequestInterestBooksByStudID();
        request.studid = id;
        List<studentGetInterestRes> resultForApi = await apiClient.StudentGetInterestedBooksCommon(request);
        allSubjectsBook.AddRange(resultForApi);
      }
      catch (Exception ex)
      {
        string exceptionMessage = ex.Message;
        Debug.WriteLine("exception in get interest request"+exceptionMessage);
      }
    }

    /// <summary>
    /// Builds the row for the notice list: a card holding a bold title, a one-line type and a
    /// one-line preview, each bound by name to notice_title, notice_type and notice. Returns a new
    /// ViewCell per call, so it suits a DataTemplate factory.
    /// </summary>
    private object LoadNoticeTemplate()
    {
      ViewCell cell = new ViewCell();

      SfCardView card = new SfCardView();
      card.Margin = new Thickness(2);
      card.Padding = new Thickness(5);
      card.BackgroundColor = Color.White;

      StackLayout stack = new StackLayout();
      stack.Orientation = StackOrientation.Vertical;
      stack.HorizontalOptions = LayoutOptions.FillAndExpand;
      stack.VerticalOptions = LayoutOptions.Start;

      Label titleLabel = new Label();
      titleLabel.FontAttributes = FontAttributes.Bold;
      titleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
      titleLabel.VerticalOptions = LayoutOptions.FillAndExpand;
      titleLabel.HorizontalTextAlignment = TextAlignment.Start;
      titleLabel.VerticalTextAlignment = TextAlignment.Start;
      titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
      titleLabel.SetBinding(Label.TextProperty, "notice_title");
      // The page's own resources are checked first and the application's only as a fallback; the
      // title keeps the default text color if neither holds an AlternateTheme Color.
      object themeColor;
      if (!Resources.TryGetValue("AlternateTheme", out themeColor) && Application.Current != null)
        Application.Current.Resources.TryGetValue("AlternateTheme", out themeColor);
      // The type test guards the cast, so a missing key or a non-Color value leaves the color
      // unset instead of throwing.
      if (themeColor is Color)
        titleLabel.TextColor = (Color)themeColor;
      // Phones get fonts two points smaller than other idioms: 14 against 16 for the title, 11
      // against 13 for the lines below.
      titleLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d;
      stack.Children.Add(titleLabel);

      ResizeableFontLabel typeLabel = new ResizeableFontLabel();
      typeLabel.LineNumber = 1;
      typeLabel.FontAttributes = FontAttributes.Bold;
      typeLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
      typeLabel.LineBreakMode = LineBreakMode.TailTruncation;
      typeLabel.SetBinding(Label.TextProperty, "notice_type");
      typeLabel.TextColor = Color.Black;
      typeLabel.VerticalOptions = LayoutOptions.Start;
      typeLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d;
      stack.Children.Add(typeLabel);

      Label noticeLabel = new Label();
      noticeLabel.LineBreakMode = LineBreakMode.TailTruncation;
      // The bottom margin of 10 is the only spacing between the last line and the card's lower
      // edge.
      noticeLabel.Margin = new Thickness(0, 0, 0, 10);
      noticeLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
      noticeLabel.SetBinding(Label.TextProperty, "notice");
      noticeLabel.MaxLines = 1;
      noticeLabel.TextColor = Color.Black;
      noticeLabel.VerticalOptions = LayoutOptions.Start;
      noticeLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d;
      stack.Children.Add(noticeLabel);

      card.Content = stack;
      cell.View = card;
      return cell;
    }
  }
}
