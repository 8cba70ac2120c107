// Browser tests of the example site, which tests/run starts on 127.0.0.1:$EXAMPLE_PORT (default 8080).
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const site = `http://127.0.0.1:${process.env.EXAMPLE_PORT || 8080}`;
const service = `${site}/ExceptionLogService.asmx/Log`;
let browser;

before(async () => {
    browser = await chromium.launch({
        executablePath: '/usr/bin/chromium',
        args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync']
    });
});

after(() => browser.close());

async function open() {
    const page = await browser.newPage();
    const alerts = [];
    const traces = [];
    page.on('dialog', dialog => { alerts.push(dialog.message()); dialog.accept(); });
    page.on('console', message => traces.push(message.text()));
    await page.goto(`${site}/Default.aspx`);
    return { page, alerts, traces };
}

function count(texts, pattern) {
    return texts.filter(text => pattern.test(text)).length;
}

test('the page carries the handlers and the listeners; the service refuses an empty batch', async () => {
    const html = await (await fetch(`${site}/Default.aspx`)).text();
    assert.match(html, /window\.onerror = [^]*publishException\(105000, e\);\s*return true;/);
    assert.match(html, /add_endRequest[^]*publishException\(105001, e\);\s*args\.set_errorHandled\(true\);/);
    assert.ok(html.includes("addListener(new Ajax.Logging.AlertListener());"));
    assert.ok(html.includes("addListener(new Ajax.Logging.SysDebugListener());"));
    assert.ok(html.includes("addListener(new Ajax.Logging.PanelListener('<br/>', 'ErrorPanel'));"));
    assert.ok(html.includes("addListener(new Ajax.Logging.WebServiceListener('', 'ExceptionLogService.asmx', 'Log', 3000));"));

    const answer = await fetch(service, {
        method: 'POST',
        headers: { 'Content-Type': 'application/json; charset=utf-8' },
        body: '{"exceptions":[]}'
    });
    assert.deepStrictEqual(await answer.json(), { d: false });
});

test('script errors reach every listener and go to the web service together', async () => {
    const { page, alerts, traces } = await open();
    const sent = page.waitForRequest(service);

    // Both clicks in one task, so that no tick of the listener's interval falls between them.
    await page.evaluate(() => {
        document.getElementById('ScriptError').click();
        document.getElementById('ScriptError').click();
    });

    const request = await sent;
    const exceptions = request.postDataJSON().exceptions;
    assert.deepStrictEqual(exceptions.map(exception => exception.Code), [105000, 105000]);
    assert.strictEqual(exceptions[0].Type, 'UnhandledError');
    assert.match(exceptions[0].Message, /functionThatDoesNotExist/);
    assert.strictEqual(exceptions[0].Url, `${site}/Default.aspx`);
    assert.strictEqual(typeof exceptions[0].LineNumber, 'number');
    assert.ok(exceptions[0].Scripts.some(script => script.includes('WebResource.axd')));

    // Mono answers the call with an error (see README), which is dropped without a new record.
    await request.response();
    await page.waitForTimeout(500);
    assert.strictEqual(count(alerts, /Code: 105000\nType: UnhandledError\nMessage: .*functionThatDoesNotExist/), 2);
    assert.strictEqual(alerts.length, 2);
    assert.strictEqual(count(traces, /Code: 105000\n[^]*functionThatDoesNotExist/), 2);
    const panel = await page.innerHTML('#ErrorPanel');
    assert.strictEqual(count(panel.split('<br><br>'), /Code: 105000<br>Type: UnhandledError<br>Message: .*functionThatDoesNotExist/), 2);
    await page.close();
});

test('a failed partial postback is published once under its own code and not thrown again', async () => {
    const { page, alerts } = await open();
    const sent = page.waitForRequest(service);

    await page.click('#Fail');

    const exceptions = (await sent).postDataJSON().exceptions;
    assert.deepStrictEqual(exceptions.map(exception => exception.Code), [105001]);
    assert.match(exceptions[0].Message, /The partial postback failed on the server\./);
    await page.waitForTimeout(500);
    assert.strictEqual(alerts.length, 1);
    assert.match(alerts[0], /^Code: 105001\n/);
    const panel = await page.textContent('#ErrorPanel');
    assert.match(panel, /Code: 105001/);
    assert.doesNotMatch(panel, /105000/);
    await page.close();
});
