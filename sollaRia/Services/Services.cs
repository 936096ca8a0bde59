/*
 * Wraps each backend call the app makes as a static async method that builds a URL-encoded form,
 * posts it with a new HttpClient limited to 10 seconds, reads the reply body as a string and turns
 * it into a model with Json.NET. URLs are App.systemURL plus a ServiceConstants path, and a few
 * methods pick the path by App.systemType. Identity comes either from parameters or from shared
 * App state (SelectedUnitID, studentInfo), which must be set before the calls that read it. Many
 * methods store the raw JSON in PersistentStorage under a fixed or id-suffixed key. Any exception
 * or empty body comes back as null, never as a thrown error.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using sollaRia.Common;
using sollaRia.Manager;
using sollaRia.Model;
using sollaRia.Models;
using Newtonsoft.Json;

namespace sollaRia.Services
{
	public static class Services
	{
		/// <summary>
		/// Posts unit_id and student_id to the quiz_list endpoint under mainURL and returns the
		/// parsed quiz list; nothing is written to PersistentStorage here.
		/// </summary>
		public static async Task<QuizListModel> QuizListService(string unit_id, string student_id)
		{
			// Building the content, the timeout, the network call and Json.NET all run inside this
			// try, so any exception from them becomes a null result; callers cannot tell a timeout
			// from bad JSON.
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", unit_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});
				// A fresh client per call with a 10-second Timeout; when that elapses PostAsync
				// throws a cancellation exception, which the catch below turns into null.
				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/quiz_list", formContent);
				// The body is read whatever the HTTP status code is, so a non-success reply that
				// carries JSON still reaches the deserializer and can produce a model.
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();

				// A null or empty body maps to null before Json.NET is called, so an empty reply
				// never yields an empty model object.
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<QuizListModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the gallery album list for a unit from the ServiceURL-based gallery endpoint and
		/// caches the raw reply under the fixed key GalleryAlbums.
		/// </summary>
		public static async Task<AlbumPageMode> GalleryAlbumService(string unit_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", unit_id)
				});
				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/gallery", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();

				// Saved before the empty check, so an empty reply overwrites any earlier
				// GalleryAlbums entry with an empty string, and JSON that later fails to parse is
				// still kept.
				PersistentStorage.Save("GalleryAlbums", resultJson);

				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<AlbumPageMode>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Loads the photos of one album; the cache key carries the gallery id so albums do not
		/// overwrite each other.
		/// </summary>
		public static async Task<GalleryPageMode> GalleryPhotosService(string unit_id, string gallery_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", unit_id),
					new KeyValuePair<string, string>("gallery_id", gallery_id)
				});
				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/gallery_album", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();

				// Stored before the empty check, as in the album call; for example gallery_id 12
				// is stored as GalleryPhoto12, and a null gallery_id gives the bare key
				// GalleryPhoto because string concatenation treats null as empty.
				PersistentStorage.Save("GalleryPhoto" + gallery_id, resultJson);

				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<GalleryPageMode>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Requests the school code list from the api_url endpoint; the method takes no input and
		/// sends no form fields.
		/// </summary>
		public static async Task<SchoolCodeModel> LoadSchoolCode()
		{
			try
			{

				// An empty dictionary still produces a form-encoded POST, just with an empty body.
				var formContent = new FormUrlEncodedContent(new Dictionary<string, string>());

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				// The base is ServiceConstants.SchoolListURL instead of App.systemURL, so this
				// call does not depend on App.systemURL having been set.
				var httpResponseMessage = await client_page.PostAsync(ServiceConstants.SchoolListURL + ServiceConstants.mainURL + "/api_url", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// Cached under the key sc only after the empty check, so an empty reply leaves any
				// earlier stored list in place; malformed JSON is stored before Json.NET throws.
				PersistentStorage.Save("sc", resultJson);

				return JsonConvert.DeserializeObject<SchoolCodeModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sends a feedback message together with unit, company, app and device details to the
		/// feedback endpoint and returns the server's Response.
		/// </summary>
		public static async Task<Response> FeedBackService(string title, string email, string type, string details, string student_id)
		{
			try
			{
				// Each key is added once, so Dictionary.Add does not throw for duplicates here.
				var data = new Dictionary<string, string>();
				data.Add("title", title);
				data.Add("email", email);
				data.Add("type", type);
				data.Add("details", details);
				// The null-conditional leaves company_id null instead of throwing when
				// App.studentInfo is not set, unlike the calls that dereference studentInfo
				// directly.
				data.Add("company_id", App.studentInfo?.company_id);
				data.Add("unit_id", App.SelectedUnitID);
				data.Add("student_id", student_id);
				data.Add("app", ServiceConstants.ApplicationName);
				// Every platform other than Android is reported as Apple.
				data.Add("platform", (Device.RuntimePlatform == Device.Android ? "Android" : "Apple"));
                // Builds an HTML-formatted text block; the placeholders 0 to 6 map in order to the
                // seven arguments on the next line, from app version through device idiom, read
                // from App and Xamarin.Essentials.
                data.Add("device_info", string.Format("<br><br><b>App Information</b><br>App Version: {0}<br>Build Version: {1}<br><br><b>Device Information</b><br>Manufacturer: {2}<br>Model: {3}<br>Platform: {4}<br>OS Version: {5}<br>Idiom: {6}<br><br><i>Please note that the device information is being collected just to understand the issue.</i>",
                                                        App.AppVersion, AppInfo.BuildString, DeviceInfo.Manufacturer, DeviceInfo.Model, DeviceInfo.Platform, DeviceInfo.VersionString, DeviceInfo.Idiom));
                var formContent = new FormUrlEncodedContent(data);


				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/feedback", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the FAQ list with an empty form from app_faq and caches the raw JSON under Faqs
		/// once the body is known to be non-empty.
		/// </summary>
		public static async Task<FaqModel> LoadFaqs()
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new Dictionary<string, string>());
				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/app_faq", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("Faqs", resultJson);

				return JsonConvert.DeserializeObject<FaqModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Reports to update_circular_status that the student has seen a circular; only the
		/// Response status comes back and nothing is cached.
		/// </summary>
		public static async Task<Response> SeenCircular(string circular_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("circular_id", circular_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/update_circular_status", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Same pattern as SeenCircular, posting homework_id and student_id to
		/// update_homework_status.
		/// </summary>
		public static async Task<Response> SeenHomework(string homework_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("homework_id", homework_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/update_homework_status", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sends student_id together with the currently selected unit from App.SelectedUnitID to
		/// the forgotpassword endpoint.
		/// </summary>
		public static async Task<Response> ForgotPasswordService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
                    new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
                });

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/forgotpassword", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Takes only the new password; the student comes from App.studentInfo, so a null
		/// studentInfo throws while building the form and the method returns null without sending
		/// anything.
		/// </summary>
		public static async Task<Response> ChangePasswordService(string password)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id),
                    new KeyValuePair<string, string>("password", password),
                    new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
                });

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/change_password", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Same pattern as SeenCircular, posting agenda_id and student_id to update_agenda_status.
		/// </summary>
		public static async Task<Response> SeenAgenda(string agenda_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("agenda_id", agenda_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/update_agenda_status", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the student's circulars for the selected unit and caches the raw JSON under
		/// Circular.
		/// </summary>
		public static async Task<Circular_Model> CircularService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var url = App.systemURL + ServiceConstants.ServiceURL + "/student_circular_v2";
				// When App.systemType equals renlelio the request goes to ServiceURL plus
				// /student_circular_v2; any other value switches to mainURL plus /circular. A null
				// systemType throws here and the method returns null.
				if (!App.systemType.Equals("renlelio"))
				{
					url = App.systemURL + ServiceConstants.mainURL + "/circular";
				}
				var httpResponseMessage = await client_page.PostAsync(url, formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// Stored after the empty check but before deserialization, so a malformed reply is
				// still cached while the method returns null.
				PersistentStorage.Save("Circular", resultJson);

				return JsonConvert.DeserializeObject<Circular_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the timetable for the student and selected unit and caches it under TimeTable.
		/// </summary>
		public static async Task<TimeTable_Model> TimeTableService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var url = App.systemURL + ServiceConstants.ServiceURL + "/timetable";
				// Same systemType switch as CircularService; both URLs end in /timetable and
				// differ only in the ServiceConstants segment.
				if (!App.systemType.Equals("renlelio"))
				{
					url = App.systemURL + ServiceConstants.mainURL + "/timetable";
				}
				var httpResponseMessage = await client_page.PostAsync(url, formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("TimeTable", resultJson);

				return JsonConvert.DeserializeObject<TimeTable_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sends only student_id, with no unit, to school_period and caches the reply under
		/// DaysPeriods.
		/// </summary>
		public static async Task<DaysPeriods_Model> DaysPeriodsService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
                    new KeyValuePair<string, string>("student_id", student_id)
                });

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/school_period", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				PersistentStorage.Save("DaysPeriods", resultJson);

				return JsonConvert.DeserializeObject<DaysPeriods_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the student's agenda for the selected unit and caches it under Agenda.
		/// </summary>
		public static async Task<Agenda_Model> AgendaService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var url = App.systemURL + ServiceConstants.ServiceURL + "/student_agenda";
				// Same systemType switch; both variants end in /student_agenda and differ only in
				// the ServiceConstants segment.
				if (!App.systemType.Equals("renlelio"))
				{
					url = App.systemURL + ServiceConstants.mainURL + "/student_agenda";
				}
				var httpResponseMessage = await client_page.PostAsync(url, formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				PersistentStorage.Save("Agenda", resultJson);
				return JsonConvert.DeserializeObject<Agenda_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches homework for the student and selected unit and caches it under Homework.
		/// </summary>
		public static async Task<HomeWork_Model> HomeworkService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var url = App.systemURL + ServiceConstants.ServiceURL + "/student_homework";
				// Same systemType switch; renlelio uses the ServiceURL segment, every other value
				// the mainURL segment.
				if (!App.systemType.Equals("renlelio"))
				{
					url = App.systemURL + ServiceConstants.mainURL + "/student_homework";
				}
				var httpResponseMessage = await client_page.PostAsync(url, formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("Homework", resultJson);
				return JsonConvert.DeserializeObject<HomeWork_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the live class list for a student from live_class and caches it under LiveClass;
		/// the unit is not sent.
		/// </summary>
		public static async Task<LiveClassModel> LiveClassListService(string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/live_class", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("LiveClass", resultJson);

				return JsonConvert.DeserializeObject<LiveClassModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Posts the login form and, on a non-empty reply, hands the raw JSON to SessionManager
		/// before returning the parsed LoginModel.
		/// </summary>
		public static async Task<LoginModel> LoginService(string unit_id, string student_id, string password)
		{
			try
			{
				// The student_id argument is sent under the form key email, not student_id.
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", unit_id),
					new KeyValuePair<string, string>("email", student_id),
					new KeyValuePair<string, string>("password", password)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/login", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// Called before deserialization, so the raw reply is passed on even when Json.NET
				// then fails and the method returns null.
				SessionManager.setSessionDetail(resultJson);

				return JsonConvert.DeserializeObject<LoginModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Reads both unit and student from App state, so it only succeeds after App.studentInfo is
		/// filled; otherwise the dereference throws and the result is null.
		/// </summary>
		public static async Task<DashboardModel> DashboardService()
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID),
				   new KeyValuePair<string, string>("student_id", App.studentInfo.student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/dashboard", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<DashboardModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the notice board for the given unit and caches it under the single key
		/// Noticeboard, so switching units replaces the stored board.
		/// </summary>
		public static async Task<Noticeboard_Model> NoticeBoardService(string unit_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("unit_id", unit_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/school_noticeboard", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("Noticeboard", resultJson);

				return JsonConvert.DeserializeObject<Noticeboard_Model>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Posts exam_id and student_id to quiz_submit and returns the server's Response; nothing
		/// is cached.
		/// </summary>
		public static async Task<Response> QuizSubmitService(string exam_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("exam_id", exam_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/quiz_submit", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Posts exam_id and student_id to is_student_submit and returns the server's Response.
		/// </summary>
		public static async Task<Response> QuizReattemptService(string exam_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("exam_id", exam_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/is_student_submit", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sends one answered question, with its choice, status and point, to add_point; all six
		/// values go as strings exactly as given.
		/// </summary>
		public static async Task<Response> SubmitAnswerService(string exam_id, string student_id, string question_id, string choice_id, string status, string point)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("exam_id", exam_id),
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("question_id", question_id),
					new KeyValuePair<string, string>("choice_id", choice_id),
					new KeyValuePair<string, string>("status", status),
					new KeyValuePair<string, string>("point", point)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/add_point", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<QuizListModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the questions of an exam for a student from quiz_questions; nothing is cached.
		/// </summary>
		public static async Task<QuestionModel> QuestionsService(string exam_id, string student_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("exam_id", exam_id),
					new KeyValuePair<string, string>("student_id", student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/quiz_questions", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<QuestionModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Combines four caller values with App.SelectedUnitID into the online_lessons request and
		/// returns the parsed lessons without caching.
		/// </summary>
		public static async Task<OnlineLessonModel> OnlineLession(string section_id, string student_id, string subject_id, string p_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("section_id", section_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID),
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("subject_id", subject_id),
					new KeyValuePair<string, string>("p_id", p_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/online_lessons", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<OnlineLessonModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Posts student_id and p_id to start_class and returns the server's Response.
		/// </summary>
		public static async Task<Response> StartClass(string student_id, string p_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", student_id),
					new KeyValuePair<string, string>("p_id", p_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.mainURL + "/start_class", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches book categories using student and unit from App state and caches them under
		/// BookCatagory.
		/// </summary>
		public static async Task<BookCatagoryModel> getBookCatagoryService()
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/book_category", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// Deserialized before saving, so malformed JSON throws here and is never cached,
				// unlike the methods that save first.
				var data = JsonConvert.DeserializeObject<BookCatagoryModel>(resultJson);

				PersistentStorage.Save("BookCatagory", resultJson);

				return data;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the school policy for the current student and unit and caches it under
		/// SchoolPolicy.
		/// </summary>
		public static async Task<PolicyModel> getSchoolPolicy()
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};
				var url = App.systemURL + ServiceConstants.ServiceURL + "/school_policy";
				// Same systemType switch; both variants end in /school_policy.
				if (!App.systemType.Equals("renlelio"))
				{
					url = App.systemURL + ServiceConstants.mainURL + "/school_policy";
				}

				var httpResponseMessage = await client_page.PostAsync(url, formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// As in the category call, parsing comes first, so only JSON that Json.NET accepts
				// is stored.
				var data = JsonConvert.DeserializeObject<PolicyModel>(resultJson);

				PersistentStorage.Save("SchoolPolicy", resultJson);

				return data;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the books of one category and caches them per category.
		/// </summary>
		public static async Task<BooksModel> getBookService(string category_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("category_id", category_id),
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/book_list", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}
				var data = JsonConvert.DeserializeObject<BooksModel>(resultJson);

				// The key carries the category, so category_id 3 is stored as Books_3 and
				// categories do not overwrite each other.
				PersistentStorage.Save("Books_" + category_id, resultJson);

				return data;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Asks the issue_book endpoint to issue a book; company_id is read straight from
		/// App.studentInfo, so a null studentInfo yields null here.
		/// </summary>
		public static async Task<Response> RequestBookService(string book_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("company_id", App.studentInfo.company_id),
					new KeyValuePair<string, string>("book_id", book_id),
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id),
					new KeyValuePair<string, string>("unit_id", App.SelectedUnitID)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/issue_book", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				return JsonConvert.DeserializeObject<Response>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches details of one book for the current student from book_info.
		/// </summary>
		public static async Task<BookInfoModel> GetBookInfoService(string book_id)
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("book_id", book_id),
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/book_info", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				// Stored per book, for example BookInfo_42, and before deserialization, so a
				// malformed reply is still kept.
				PersistentStorage.Save("BookInfo_" + book_id, resultJson);

				return JsonConvert.DeserializeObject<BookInfoModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Fetches the current student's book issue history and caches it under LibraryHistory
		/// after the empty check.
		/// </summary>
		public static async Task<LibraryHistoryModel> GetLibraryHistoryService()
		{
			try
			{
				var formContent = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("student_id", App.studentInfo.student_id)
				});

				var client_page = new HttpClient
				{
					Timeout = TimeSpan.FromSeconds(10)
				};

				var httpResponseMessage = await client_page.PostAsync(App.systemURL + ServiceConstants.ServiceURL + "/book_issue_history", formContent);
				var resultJson = await httpResponseMessage.Content.ReadAsStringAsync();
				if (string.IsNullOrEmpty(resultJson))
				{
					return null;
				}

				PersistentStorage.Save("LibraryHistory", resultJson);

				return JsonConvert.DeserializeObject<LibraryHistoryModel>(resultJson);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
