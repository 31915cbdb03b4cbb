/*
 * WebPageProcess runs a ten-step job on a worker thread and reports each step to Form1 by calling
 * Invoke with the form's string delegate. After each report it polls a stop event. If the event is
 * signalled, it sets a second event to confirm the stop and returns early. Otherwise it tells the
 * form the job has finished.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace HyperLyrics
{
	class WebPageProcess
	{
		/// <summary>
		/// m_EventStop is only read here and m_EventStopped is only set, so the other side signals
		/// the first and waits on the second.
		/// </summary>
		private ManualResetEvent m_EventStop, m_EventStopped;
		private Form1 m_mainForm;
		public WebPageProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, Form1 form)
		{
			m_EventStop = eventStop;
			m_EventStopped = eventStopped;
			m_mainForm = form;
		}

		public void DoWork()
		{
			// The stop request is checked only after the sleep and the report. A stop signalled
			// during step 3 still lets step 3 report, about one second later, before the loop
			// exits.
			for (int i = 1; i <= 10; i++)
			{
				string n = "Step number " + i + " executed";

				Thread.Sleep(1000);


				m_mainForm.Invoke(m_mainForm.m_DelegateAddString, n);

				// A zero timeout polls the event without blocking the loop.
				if (m_EventStop.WaitOne(0, true))
				{
					m_EventStopped.Set();
					return;
				}
			}

			// Reached only when all ten steps ran; an early stop sets m_EventStopped instead.
			m_mainForm.Invoke(m_mainForm.m_DelegateThreadFinished);
		}
	}

	class BackgroundServices
	{
		Form1 mainForm;
		public bool getNextResult = false;

		public BackgroundServices(Form1 form)
		{
			this.mainForm = form;
			throw new Exception("This class it not used right now");
		}

		private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
		{
			if (getNextResult)
			{
				mainForm.GoToNextHit_Click(this, System.EventArgs.Empty);
			}
			
			throw new Exception("This class it not used right now");
		}
	}
}
