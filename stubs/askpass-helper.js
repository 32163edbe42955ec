// Stand-in for the application's own askpass helper, which asks in that application's window.
process.stderr.write(process.argv[2] + "\n");
const lines = require("readline").createInterface({ input: process.stdin });
lines.once("line", (line) => {
  process.stdout.write(line + "\n");
  process.exit(0);
});
lines.once("close", () => process.exit(1));
