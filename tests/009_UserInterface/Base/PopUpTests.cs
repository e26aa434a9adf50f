using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.GenericAlert;
using Xunit;
using static UserInterface.Controls.GenericAlert.PopUpAnswer;

namespace Tests.UserInterface.Base
{
	public class PopUpTests
	{
		static readonly TouchEventArgs Touch = new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

		// The root's alert shows one alert at a time: a second one waits until the first is answered;
		// each answer (a button, or the back key through the root) reaches its caller's handler with
		// its param. An urgent alert comes at once and the one it interrupts comes back after it.
		[Fact]
		public async Task TheRootsAlertQueuesAlertsAndHandsEachAnswerToItsCaller()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			GenericAlert alert = root.GetControl<GenericAlert>();
			var answers = new List<(PopUpAction, object)>();
			PopUpAnswerHandler handler = (s, a) => answers.Add((a.Action, a.Params));

			alert.Alert("first", callback: handler, callbackParam: 1);
			alert.Alert("second", callback: handler, callbackParam: 2, showCancelButton: true);
			Assert.Equal("first", alert.CurrentGenericAlert.MessageStrID);
			Assert.True(alert.Visible);
			alert.ButtonConfirm.DispatchTouchEnd(Touch);
			Assert.Equal(new[] { (PopUpAction.Confirm, (object)1) }, answers);
			Assert.Equal("second", alert.CurrentGenericAlert.MessageStrID);
			Assert.True(alert.Visible);

			alert.Alert("urgent", callback: handler, callbackParam: 3, isUrgent: true);
			Assert.Equal("urgent", alert.CurrentGenericAlert.MessageStrID);
			root.CloseAlertPopup();
			Assert.Equal(new[] { (PopUpAction.Confirm, (object)1), (PopUpAction.Cancel, 3) }, answers);
			Assert.Equal("second", alert.CurrentGenericAlert.MessageStrID);
			Assert.True(alert.Visible && alert.IsBusy);
		}

		// An urgent alert that comes while one alert is shown and another waits shows at once; the
		// one it interrupted comes back after it, then the one that waited, each once.
		[Fact]
		public async Task AnUrgentAlertBringsBackTheOneItInterruptedBeforeTheOnesThatWait()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			GenericAlert alert = root.GetControl<GenericAlert>();

			alert.Alert("shown");
			alert.Alert("waiting");
			alert.Alert("urgent", isUrgent: true);
			Assert.Equal("urgent", alert.CurrentGenericAlert.MessageStrID);
			await Finger.Tap(world, alert.ButtonConfirm);
			Assert.Equal("shown", alert.CurrentGenericAlert.MessageStrID);
			await Finger.Tap(world, alert.ButtonConfirm);
			Assert.Equal("waiting", alert.CurrentGenericAlert.MessageStrID);
			await Finger.Tap(world, alert.ButtonConfirm);
			Assert.False(alert.IsBusy);
			UiWorld.TakeOff(root);
		}
	}
}
